// TipTime：从服务器时间走时，可拖动并把位置记入 id_hid，按钮经回调与服务器对时，
// 走到结束时间时回发给控件（RaisePostBackEvent 引发 TimeOver）；载入时已过结束时间则不回发
MivoVex.prototype.TipTime.prototype.TipTime = function (clientId, uniqueId, serverNowMs, endTimeMs)
{
    var over = endTimeMs <= serverNowMs;
    var set = MivoVex.prototype.Clock(clientId, serverNowMs, function (now)
    {
        if (!over && now >= endTimeMs)
        {
            over = true;
            __doPostBack(uniqueId, "");
        }
    });
    MivoVex.prototype.Ask(clientId, uniqueId, set);
    MivoVex.prototype.Drag(clientId, true);
};
