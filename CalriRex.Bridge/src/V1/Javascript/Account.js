// Called by native code; the page decides what logging in means by listening for the event.
NativeBridge.Account = {
    login: function () {
        document.dispatchEvent(new CustomEvent('NativeBridge.Account.login'));
    }
};
