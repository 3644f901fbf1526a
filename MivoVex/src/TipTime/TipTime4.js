// TipTime4：同 TipTime3，并把拖到的位置记入 id_hid，回发后留在原处
MivoVex.prototype.TipTime.prototype.TipTime4 = function (clientId, uniqueId, serverNowMs)
{
    MivoVex.prototype.Ask(clientId, uniqueId, MivoVex.prototype.Clock(clientId, serverNowMs));
    MivoVex.prototype.Drag(clientId, true);
};
