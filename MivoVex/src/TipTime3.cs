/*
 * Renders a draggable time box like TipTime2 and adds client callbacks. OnLoad also prepares the
 * page's callback support, and the startup call passes ClientID, UniqueID and the server's current
 * epoch milliseconds. Each callback answers with a time shifted by a random whole number of days,
 * so the value the client receives differs from the real server time. No post data and no position
 * are kept.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace MivoVex
{
    public class TipTime3 : WebControl, ICallbackEventHandler
    {
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }
        [System.ComponentModel.Category("TipTime属性")]
        [System.ComponentModel.Description("获取和设置Text值")]
        public string Text
        {
            get
            {
                string value = (string)ViewState["Text"];
                if (value != null)
                {
                    return value;
                }
                return string.Empty;
            }
            set
            {
                ViewState["Text"] = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            MivoVexBase.RegisterCommonJSFile(this);
            ScriptManager.RegisterClientScriptResource(this, this.GetType(), "MivoVex.TipTime.TipTime3.js");
            // The result is discarded; the call is made so the page includes client callback
            // support for this control.
            Page.ClientScript.GetCallbackEventReference(this, "", "", "");
            base.OnLoad(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (Visible)
            {
                string script = "MivoVex.prototype.TipTime.prototype.Refresh('{0}','{1}',{2});";
                // UniqueID goes to the client alongside ClientID because a callback names its
                // target control by UniqueID.
                script = string.Format(script, ClientID,this.UniqueID, GetMilliseconds(DateTime.Now));
                ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), script, true);
            }
            base.OnPreRender(e);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            writer.Write(string.Format("<span id='{0}'>{1}</span>", this.ClientID + "_spn", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            writer.Write(string.Format("<input type='button' value='{1}' id='{0}'/>", this.ClientID + "_btn", Text));
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddStyleAttribute("width", "220px");
            writer.AddStyleAttribute("border", "1px solid #6f8294");
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "#fff");
            writer.AddStyleAttribute("padding", "5px");
            writer.AddStyleAttribute("cursor", "move");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
        }
        /// <summary>
        /// Converts a time to milliseconds since 1970-01-01 UTC; for example, 1970-01-01 00:00:02
        /// UTC gives 2000.
        /// </summary>
        private long GetMilliseconds(DateTime dt)
        {
            DateTime utcBegin = new DateTime(1970, 1, 1);
            DateTime dtNow = dt.ToUniversalTime();
            TimeSpan ts = new TimeSpan(dtNow.Ticks - utcBegin.Ticks);
            return (long)ts.TotalMilliseconds;
        }

        public string GetCallbackResult()
        {
            Random ran = new Random();
            // ran.Next(100) returns 0 to 99, so the shift is -50 to 49 days: a draw of 75 moves
            // now 25 days ahead, and a draw of 0 moves it 50 days back. A new Random is created on
            // every call.
            return GetMilliseconds(System.DateTime.Now.AddDays(ran.Next(100) - 50)).ToString();
        }

        /// <summary>
        /// The argument is not used; GetCallbackResult needs nothing from it.
        /// </summary>
        public void RaiseCallbackEvent(string eventArgument)
        {

        }
    }
}
