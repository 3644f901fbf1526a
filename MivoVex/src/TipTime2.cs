/*
 * Renders a draggable, absolutely positioned box, 220 pixels wide, that shows the server time at
 * render and a button labeled with Text. OnLoad registers the common script first and then this
 * control's own script resource, and OnPreRender passes the client only the ClientID. There is no
 * callback, postback or position handling, so nothing the client changes is read back by the
 * server.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace MivoVex
{
    public class TipTime2 : WebControl
    {
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        [System.ComponentModel.Description("获取和设置Text值")]
        [System.ComponentModel.Category("TipTime属性")]
        public string Text
        {
            get
            {
                // Text is stored in ViewState, so a value set once survives postbacks; when unset
                // it reads as an empty string.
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
            // The common base script is registered first, since this widget's script builds on the
            // MivoVex object.
            ScriptManager.RegisterClientScriptResource(this, this.GetType(), "MivoVex.TipTime.TipTime2.js");
            base.OnLoad(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Skipped when the control is not Visible, since the element is not rendered then. The
            // GUID key keeps each registration distinct.
            if(Visible)
            {
                string script = "MivoVex.prototype.TipTime.prototype.Refresh('{0}');";
                script = string.Format(script, ClientID);
                ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), script, true);
            }
            base.OnPreRender(e);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            // The _spn and _btn id suffixes follow ClientID so client script can find these child
            // elements.
            writer.Write(string.Format("<span id='{0}'>{1}</span>", this.ClientID+"_spn", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            writer.Write(string.Format("<input type='button' value='{1}' id='{0}'/>",this.ClientID+"_btn",Text));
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
    }
}
