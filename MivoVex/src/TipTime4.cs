/*
 * Combines TipTime3's randomized callback with position tracking: a draggable box whose X and Y
 * come back from a hidden field on every postback and are rendered as left and top styles. OnLoad
 * registers the common script, the TipTime4 script and the page's callback support. It also
 * requires post data, so LoadPostData runs even though no field is named after UniqueID itself.
 * OnPreRender gives the client ClientID, UniqueID and the server's epoch milliseconds, and the
 * control has no end time or postback event.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace MivoVex
{
    public class TipTime4 : WebControl, ICallbackEventHandler, IPostBackDataHandler
    {
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        public int? X { get; set; }
        public int? Y { get; set; }
        [System.ComponentModel.Description("获取和设置Text值")]
        [System.ComponentModel.Category("TipTime属性")]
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
            ScriptManager.RegisterClientScriptResource(this, this.GetType(), "MivoVex.TipTime.TipTime4.js");
            // The result is discarded; the call is made for the page's client callback support.
            Page.ClientScript.GetCallbackEventReference(this, "", "", "");

            // Needed because the hidden field is posted as UniqueID + "_hid"; without this,
            // LoadPostData would not be called and the position would be lost.
            Page.RegisterRequiresPostBack(this);
            base.OnLoad(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (Visible)
            {
                string script = "MivoVex.prototype.TipTime.prototype.Refresh('{0}','{1}',{2});";
                script = string.Format(script, ClientID, this.UniqueID, GetMilliseconds(DateTime.Now));
                ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), script, true);
            }
            base.OnPreRender(e);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            writer.Write(string.Format("<span id='{0}'>{1}</span>", this.ClientID + "_spn", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            writer.Write(string.Format("<input type='button' value='{1}' id='{0}'/>", this.ClientID + "_btn", Text));
            // When both X and Y are null the value is ",", which is read back as no position;
            // X=120 and Y=45 give "120,45".
            writer.Write(string.Format("<input type='hidden' value='{0}' id='{1}' name='{2}'/>", X + "," + Y, this.ClientID + "_hid", this.UniqueID+"_hid"));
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

            // Offsets are emitted only after a position has been posted back or set in code.
            if (X != null)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Left, X + "px");
            }
            if (Y != null)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Top, Y + "px");
            }
        }

        /// <summary>
        /// Epoch milliseconds of the UTC-converted time; for example, 1970-01-02 00:00 UTC gives
        /// 86400000.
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
            // The shift is ran.Next(100) - 50, which gives -50 to 49 days, so the result differs
            // from the real server time.
            return GetMilliseconds(System.DateTime.Now.AddDays(ran.Next(100) - 50)).ToString();
        }

        public void RaiseCallbackEvent(string eventArgument)
        {

        }

        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {

            //获取form提交过来的数据
            string post = postCollection[postDataKey + "_hid"];
            // A missing field counts as empty, and a value without a comma has no y: in both cases
            // the position stays as it was.
            string[] posts = (post ?? string.Empty).Split(',');
            int x = 0;
            int y = 0;

            // X and Y are plain properties, not in ViewState, so this is the only way the position
            // survives a postback. A part that fails to parse leaves that coordinate unchanged.
            if (int.TryParse(posts[0], out x))
            {
                X = x;
            }
            if (posts.Length > 1 && int.TryParse(posts[1], out y))
            {
                Y = y;
            }

            // Returning true makes ASP.NET call RaisePostDataChangedEvent, which is empty.
            return true;
        }

        public void RaisePostDataChangedEvent()
        {

        }
    }
}
