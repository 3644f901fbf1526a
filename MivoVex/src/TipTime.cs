/*
 * Renders a draggable, absolutely positioned box that shows the server time and a button, and
 * tracks its screen position and an end time across postbacks. OnLoad registers the common script,
 * this control's own script, callback and postback support, and asks for post data on every
 * postback. OnPreRender then emits a startup call that gives the client the current time and the
 * end time as epoch milliseconds. The position comes back through a hidden field read in
 * LoadPostData and is written out again as left/top styles. A postback aimed at the control raises
 * TimeOver once the server clock passes EndTime, and callbacks answer with the server's current
 * epoch milliseconds.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace MivoVex
{
    public class TipTime : WebControl, ICallbackEventHandler, IPostBackDataHandler, IPostBackEventHandler
    {
        /*窗口的x坐标*/
        public int? X { get; set; }
        /*窗口的y坐标*/
        public int? Y { get; set; }
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        #region 声明属性
        /// <summary>
        /// 获取和设置Text值
        /// </summary>
        [Category("TipTime属性"), Description("获取和设置Text值")]
        public string Text
        {
            get
            {
                string value = (string)ViewState["Text"];////声明一个value获取"Text"的值。
                if (value != null)
                {//如果value不为空
                    return value;//返回Text
                }
                return string.Empty;//否则为空
            }
            set
            {
                ViewState["Text"] = value;//把设置的值赋给"Text"。
            }
        }

        /// <summary>
        /// 获取和设置Time值
        /// </summary>
        [Category("TipTime属性"), Description("获取和设置Time值")]
        public DateTime EndTime
        {
            get
            {
                // EndTime is kept in ViewState, so it survives postbacks; when it was never set,
                // each read returns the moment of that read, so the value moves with the clock.
                object value = ViewState["Time"];//声明一个value获取"Time"的值。
                if (value != null)
                {//如果value不为空
                    return Convert.ToDateTime(value);//把value转化为DateTime时间格式并且返回
                }
                return DateTime.Now;//否则返回当前的时间日期
            }
            set
            {
                ViewState["Time"] = value;//把设置的值赋给"Time"。
            }
        }
        #endregion
        /// <summary>
        /// OnLoad事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            MivoVexBase.RegisterCommonJSFile(this);
            ScriptManager.RegisterClientScriptResource(this, this.GetType(), "MivoVex.TipTime.TipTime.js");
            // The returned script string is discarded; the call is made so the page includes
            // client callback support for this control.
            Page.ClientScript.GetCallbackEventReference(this, "", "", "");
            // The hidden field is posted as UniqueID + "_hid", not as UniqueID, so without this
            // registration ASP.NET would not call LoadPostData and the position would be lost.
            Page.RegisterRequiresPostBack(this);
            // Also discarded; the call makes the page emit its postback script so the client can
            // post back to this control and reach RaisePostBackEvent.
            Page.ClientScript.GetPostBackEventReference(new PostBackOptions(this));
            base.OnLoad(e);
        }

        /// <summary>
        /// OnPreRender事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            if (Visible)
            {
                string script = "MivoVex.prototype.TipTime.prototype.Refresh('{0}','{1}',{2},{3});";
                // Both times go through GetMilliseconds, so the client gets epoch milliseconds;
                // for example, an EndTime one minute from now yields a fourth argument 60000
                // larger than the third.
                script = string.Format(script, ClientID, this.UniqueID, GetMilliseconds(DateTime.Now),GetMilliseconds(EndTime));
                // A fresh GUID key means the script is never treated as a duplicate, so each
                // pre-render registers its own call.
                ScriptManager.RegisterStartupScript(this, this.GetType(), Guid.NewGuid().ToString(), script, true);
            }
            base.OnPreRender(e);
        }

        /// <summary>
        /// 标签
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        }

        /// <summary>
        /// 节点
        /// </summary>
        /// <param name="writer"></param>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            // The span holds the server time at render, and its _spn id suffix after ClientID lets
            // client script find it.
            writer.Write(string.Format("<span id='{0}'>{1}</span>", this.ClientID + "_spn", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            writer.Write(string.Format("<input type='button' value='{1}' id='{0}'/>",this.ClientID+"_btn",Text));
            // When both X and Y are null the value is just ",", which LoadPostData reads back as
            // no position. The name is built from UniqueID so it matches postDataKey + "_hid" in
            // LoadPostData.
            writer.Write(string.Format("<input type='hidden' value='{0}' id='{1}' name='{2}'/>", X + "," + Y, this.ClientID + "_hid",this.UniqueID+"_hid"));    
        }

        /// <summary>
        /// 添加特性
        /// </summary>
        /// <param name="writer"></param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddStyleAttribute("width", "170px");
            writer.AddStyleAttribute("border", "1px solid #6f8294");
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "#fff");
            writer.AddStyleAttribute("padding", "5px");
            writer.AddStyleAttribute("cursor", "move");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
            // Left and top are written only once a position is known; until then no offset is set.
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
        /// 获取毫秒数
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private long GetMilliseconds(DateTime dt)
        {
            // Takes the ticks of the UTC-converted time since 1970-01-01 and returns them as whole
            // milliseconds: 1970-01-01 00:00:01 UTC gives 1000. Only the epoch's ticks are used,
            // so its Unspecified kind does not matter.
            DateTime utcBegin = new DateTime(1970, 1, 1);
            DateTime dtNow = dt.ToUniversalTime();
            TimeSpan ts = new TimeSpan(dtNow.Ticks - utcBegin.Ticks);
            return (long)ts.TotalMilliseconds;
        }

        /// <summary>
        /// 获取回调结果
        /// </summary>
        /// <returns></returns>
        public string GetCallbackResult()
        {
            // The callback argument is ignored because RaiseCallbackEvent is empty, so every
            // callback gets the same kind of answer.
            return GetMilliseconds(System.DateTime.Now).ToString();//返回当前时间的毫秒数
        }

        /// <summary>
        /// 引发回调事件
        /// </summary>
        /// <param name="eventArgument"></param>
        public void RaiseCallbackEvent(string eventArgument)
        {

        }

        /// <summary>
        /// 载入POST数据
        /// </summary>
        /// <param name="postDataKey"></param>
        /// <param name="postCollection"></param>
        /// <returns></returns>
        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {

            //获取form提交过来的数据
            string post = postCollection[postDataKey + "_hid"];
            // A missing field (the control was not rendered) counts as empty, and a value without a
            // comma has no y: in both cases the position stays as it was.
            string[] posts = (post ?? string.Empty).Split(',');
            int x = 0;
            int y = 0;

            // For example, a posted "120,45" sets X=120 and Y=45, "120" sets only X, and "abc,45"
            // leaves X and sets Y. A failed parse never clears an earlier value.
            if (int.TryParse(posts[0], out x))
            {
                // X and Y are plain properties, not in ViewState, so this hidden field is the only
                // thing that carries the position from one request to the next.
                X = x;
            }
            if (posts.Length > 1 && int.TryParse(posts[1], out y))
            {
                Y = y;
            }

            // Returning true makes ASP.NET call RaisePostDataChangedEvent, which does nothing
            // here.
            return true;
        }

        /// <summary>
        /// 引发POST数据变化事件
        /// </summary>
        public void RaisePostDataChangedEvent()
        {

        }

        #region 声明事件
        /// <summary>
        /// 声明委托
        /// </summary>
        public delegate void TimeOverEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Key object for the control's Events list, one per instance, shared by the event
        /// accessors and OnTimeOver.
        /// </summary>
        private readonly object objTimeOver = new object();
        /// <summary>
        /// 初始化判断事件
        /// </summary>
        public event TimeOverEventHandler TimeOver
        {
            add { Events.AddHandler(objTimeOver, value); }
            remove { Events.RemoveHandler(objTimeOver, value); }
        }

        /// <summary>
        /// 判断事件是否为空
        /// </summary>
        /// <param name="e"></param>
        private void OnTimeOver(EventArgs e)
        {
            // The delegate stored under the key combines all subscribed handlers; with no
            // subscribers it is null and nothing runs.
            TimeOverEventHandler handler = (TimeOverEventHandler)Events[objTimeOver];
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region 实现IPostBackEventHandler接口方法
        /// <summary>
        /// 引发PostBack事件
        /// </summary>
        /// <param name="eventArgument"></param>
        public void RaisePostBackEvent(string eventArgument)
        {
            // The event argument is ignored. TimeOver fires only when the server's current local
            // time is later than EndTime.
            if (DateTime.Now > EndTime)
            {
                OnTimeOver(new EventArgs());//调用判断事件
            }
        }
        #endregion
    }
}
