<%@ Page Language="C#" %>
<%@ Register Assembly="MivoVex" Namespace="MivoVex" TagPrefix="mv" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        MivoVexBase.AddMivoVexBaseToPage(Page);
        if (!IsPostBack)
        {
            // 结束时间：默认 10 秒后，?s=秒数 可另设
            int s;
            tip.EndTime = DateTime.Now.AddSeconds(int.TryParse(Request.QueryString["s"], out s) ? s : 10);
        }
    }

    protected void tip_TimeOver(object sender, EventArgs e)
    {
        msg.Text = "TimeOver: 时间到了 " + DateTime.Now.ToString("HH:mm:ss");
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>MivoVex TipTime</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="sm" runat="server" />
    <p><asp:Label ID="msg" runat="server" /> <asp:Button ID="post" runat="server" Text="Postback" /></p>
    <div style="height:70px"><mv:TipTime ID="tip" runat="server" Text="服务器时间" OnTimeOver="tip_TimeOver" /></div>
    <div style="height:70px"><mv:TipTime1 ID="tip1" runat="server" /></div>
    <div style="height:70px"><mv:TipTime2 ID="tip2" runat="server" Text="TipTime2" /></div>
    <div style="height:70px"><mv:TipTime3 ID="tip3" runat="server" Text="回调时间" /></div>
    <div style="height:70px"><mv:TipTime4 ID="tip4" runat="server" Text="回调时间" /></div>
</form>
</body>
</html>
