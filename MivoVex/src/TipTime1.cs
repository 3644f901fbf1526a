/*
 * Renders a fixed demonstration box: a styled div with one link inside it, written by
 * RenderContents, and a second link written by Render after base.Render has produced the whole
 * element. It registers no scripts and keeps no state.
 */
using System.Web.UI.WebControls;
using System.Web.UI;

namespace MivoVex
{
    public class TipTime1 : WebControl
    {
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            // Written after base.Render has closed the div, so this link lands outside the box.
            writer.Write("<a href='#'>点我</a>");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            writer.Write("<a href='#'>我在里面了</a>");
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddStyleAttribute("width", "170px");
            writer.AddStyleAttribute("border", "1px solid #6f8294");
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "#fff");
            writer.AddStyleAttribute("padding", "5px");
        }
    }
}
