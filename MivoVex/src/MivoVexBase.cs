/*
 * Supplies the shared helpers the MivoVex controls use to put tags into the page head. Script and
 * style links are built from embedded web resource URLs and added to Page.Header as literal text,
 * and a literal with identical text already in the head is not added again. The base control
 * itself renders no markup; once placed on a page, its OnLoad registers the common script.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace MivoVex
{
    /// <summary>
    /// 控件基类
    /// </summary>
    public class MivoVexBase : WebControl
    {
        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Passing this ties the resource lookup to MivoVexBase's own type, so the common
            // script is taken from the assembly that defines it.
            RegisterCommonJSFile(this);
        }

        /// <summary>
        /// 标签
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {

        }

        /// <summary>
        /// 静态方法：添加Hamp控件到Page
        /// </summary>
        /// <param name="page"></param>
        public static void AddMivoVexBaseToPage(Page page)
        {
            // Only the page's top-level controls are searched; an instance nested inside a form or
            // other container is not found, and a second one is then added.
            for (int i = 0; i < page.Controls.Count; i++)
            {
                if (page.Controls[i] is MivoVexBase)
                {
                    return;
                }
            }
            MivoVexBase hwp = new MivoVexBase();
            page.Controls.Add(hwp);
        }

        /// <summary>
        /// 注册CSS文件
        /// </summary>
        /// <param name="ResourceName"></param>
        /// <param name="control"></param>
        internal static void RegisterCssFile(string ResourceName, Control control)
        {
            // The resource is resolved against control.GetType(), so ResourceName must be embedded
            // in the assembly that defines the calling control's type.
            string strLink = "<link href='" + control.Page.ClientScript.GetWebResourceUrl(control.GetType(), ResourceName) + "' rel='stylesheet' type='text/css' />";
            Register(strLink, control);
        }

        /// <summary>
        /// 注册JS文件
        /// </summary>
        /// <param name="control"></param>
        internal static void RegisterCommonJSFile(Control control)
        {
            string strLink = "<script src='" + control.Page.ClientScript.GetWebResourceUrl(control.GetType(), "MivoVex.includes.__WebControlBase.js") + "' type='text/javascript' ></script>";
            Register(strLink, control);
        }

        /// <summary>
        /// 执行注册
        /// </summary>
        /// <param name="strLink"></param>
        /// <param name="control"></param>
        private static void Register(string strLink, Control control)
        {
            bool isFound = false;
            // Duplicates are detected by exact string match: the same URL with different quoting
            // or attribute order counts as new. Page.Header is null unless the page head is a
            // server control, so this needs one.
            for (int i = 0; i < control.Page.Header.Controls.Count; i++)
            {
                LiteralControl lc = control.Page.Header.Controls[i] as LiteralControl;
                if (lc != null)
                {
                    if (lc.Text == strLink)
                    {
                        isFound = true;
                        break;
                    }
                }
            }
            if (!isFound)
            {
                LiteralControl lc = new LiteralControl(strLink);
                // Appended at the end of the head, so scripts and styles load in the order they
                // were first registered.
                control.Page.Header.Controls.Add(lc);
            }
        }
    }
}
