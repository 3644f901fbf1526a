using System.Web.UI;

// 控件脚本：由 WebResource.axd（MivoVexBase.RegisterCommonJSFile）与 ScriptResource.axd（ScriptManager）输出
[assembly: WebResource("MivoVex.includes.__WebControlBase.js", "text/javascript")]
[assembly: WebResource("MivoVex.TipTime.TipTime.js", "text/javascript")]
[assembly: WebResource("MivoVex.TipTime.TipTime2.js", "text/javascript")]
[assembly: WebResource("MivoVex.TipTime.TipTime3.js", "text/javascript")]
[assembly: WebResource("MivoVex.TipTime.TipTime4.js", "text/javascript")]
