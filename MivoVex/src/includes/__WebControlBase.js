// MivoVex 控件公共脚本：全局 MivoVex 对象，以及时间框共用的时钟、拖动和回调
function MivoVex()
{
}

// TipTime、TipTime2、TipTime3、TipTime4 的启动脚本都调用 MivoVex.prototype.TipTime.prototype.Refresh
MivoVex.prototype.TipTime = function ()
{
};

// 同名的 Refresh 按参数个数和有无 id_hid 分派到各控件脚本定义的方法，同一页上可放几种时间框
MivoVex.prototype.TipTime.prototype.Refresh = function (clientId)
{
    var name = arguments.length == 4 ? "TipTime" : arguments.length == 1 ? "TipTime2"
        : document.getElementById(clientId + "_hid") ? "TipTime4" : "TipTime3";
    MivoVex.prototype.TipTime.prototype[name].apply(null, arguments);
};

// 时钟：id_spn 从 ms（1970 年起的毫秒数）起每秒走时，每次调用 onTick(当前毫秒数)；返回对时函数
MivoVex.prototype.Clock = function (clientId, ms, onTick)
{
    var span = document.getElementById(clientId + "_spn");
    var offset = ms - new Date().getTime();
    var two = function (n) { return (n < 10 ? "0" : "") + n; };
    var show = function ()
    {
        var now = new Date().getTime() + offset, d = new Date(now);
        span.innerHTML = d.getFullYear() + "-" + two(d.getMonth() + 1) + "-" + two(d.getDate()) + " "
            + two(d.getHours()) + ":" + two(d.getMinutes()) + ":" + two(d.getSeconds());
        if (onTick)
        {
            onTick(now);
        }
    };
    show();
    setInterval(show, 1000);
    return function (newMs)
    {
        offset = newMs - new Date().getTime();
        show();
    };
};

// 拖动：按住框（按钮除外）拖动；keep 为真时松开后把 "left,top" 记入 id_hid，回发后由 LoadPostData 读取
MivoVex.prototype.Drag = function (clientId, keep)
{
    var box = document.getElementById(clientId);
    box.onmousedown = function (e)
    {
        if (e.target.tagName == "INPUT")
        {
            return true;
        }
        var dx = e.clientX - box.offsetLeft, dy = e.clientY - box.offsetTop;
        document.onmousemove = function (ev)
        {
            box.style.left = (ev.clientX - dx) + "px";
            box.style.top = (ev.clientY - dy) + "px";
            return false;
        };
        document.onmouseup = function ()
        {
            document.onmousemove = document.onmouseup = null;
            if (keep)
            {
                document.getElementById(clientId + "_hid").value = box.offsetLeft + "," + box.offsetTop;
            }
        };
        return false;
    };
};

// 按钮：经页面回调（控件的 GetCallbackResult）取服务器时间的毫秒数，交给 set
MivoVex.prototype.Ask = function (clientId, uniqueId, set)
{
    document.getElementById(clientId + "_btn").onclick = function ()
    {
        WebForm_DoCallback(uniqueId, "", function (result) { set(parseInt(result, 10)); }, null, null, true);
    };
};
