NativeBridge.Logger = {
    debug: function () {
        NativeBridge.send('Logger', 'Debug');
    }
};
