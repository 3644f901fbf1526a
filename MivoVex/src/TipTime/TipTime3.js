// TipTime3：从服务器时间走时，可拖动，按钮显示回调返回的时间并从它走时
MivoVex.prototype.TipTime.prototype.TipTime3 = function (clientId, uniqueId, serverNowMs)
{
    MivoVex.prototype.Ask(clientId, uniqueId, MivoVex.prototype.Clock(clientId, serverNowMs));
    MivoVex.prototype.Drag(clientId, false);
};
