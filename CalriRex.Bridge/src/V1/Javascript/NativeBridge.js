// The page's side of the bridge: a module call becomes a navigation to
// cyledex://device/<Module>/<Method>?<query>, which native code takes and acknowledges.
var NativeBridge = {
    _queue: [],
    _waiting: false,

    send: function (moduleName, methodName, args) {
        var query = Object.keys(args || {}).map(function (name) {
            return encodeURIComponent(name) + '=' + encodeURIComponent(args[name]);
        }).join('&');
        NativeBridge._queue.push('cyledex://device/' + moduleName + '/' + methodName + (query ? '?' + query : ''));
        NativeBridge._sendNext();
    },

    // Native code calls this once it has received a request; the next one is then sent.
    acknowledgeRequest: function () {
        NativeBridge._waiting = false;
        NativeBridge._sendNext();
    },

    _sendNext: function () {
        if (NativeBridge._waiting || NativeBridge._queue.length === 0) {
            return;
        }
        NativeBridge._waiting = true;
        window.location.href = NativeBridge._queue.shift();
    }
};
