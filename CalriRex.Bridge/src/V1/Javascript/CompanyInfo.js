NativeBridge.CompanyInfo = {
    show: function (id) {
        NativeBridge.send('CompanyInfo', 'Show', { Id: id });
    }
};
