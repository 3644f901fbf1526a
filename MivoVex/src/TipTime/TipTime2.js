// TipTime2：只在客户端走时的时钟框，可拖动
MivoVex.prototype.TipTime.prototype.TipTime2 = function (clientId)
{
    MivoVex.prototype.Clock(clientId, new Date().getTime());
    MivoVex.prototype.Drag(clientId, false);
};
