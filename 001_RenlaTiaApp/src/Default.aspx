<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="RenlaTia.App.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><%= Application["AppTitle"] %></title>
    <script src="Scripts/WebLib.min.js" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server">
    </form>
    <div><span id="userName"></span> 未读邮件：<span id="mails"></span> 到期任务：<span id="tasks"></span> <a href="#" onclick="exit();return false;">退出</a></div>
    <div id="roots"></div>
    <div id="items"></div>
    <div id="tabs"></div>
    <div id="frames"></div>
    <div id="dialog" style="display:none;position:fixed;top:5%;left:10%;width:80%;height:85%;background:#fff;border:1px solid #888">
        <span id="dialogTitle"></span> <a href="#" onclick="closeDialog();return false;">关闭</a>
        <iframe id="dialogFrame" style="width:100%;height:90%;border:0"></iframe>
    </div>
    <script type="text/javascript">
        // The shell: menus from the page methods, each page in a tab (an iframe), and the dialog the pickers open in.
        var shell = "Default.aspx";
        var tabpanel = {
            tabs: {}, active: null,
            show: function (id) {
                for (var k in this.tabs) {
                    this.tabs[k].frame.style.display = k == id ? "" : "none";
                    this.tabs[k].button.style.fontWeight = k == id ? "bold" : "";
                }
                this.active = id;
            },
            refresh: function (id) { var t = this.tabs[id]; if (t) t.frame.contentWindow.location.replace(t.frame.src); },
            kill: function (id) {
                var t = this.tabs[id];
                if (!t) return;
                t.frame.parentNode.removeChild(t.frame);
                t.button.parentNode.removeChild(t.button);
                delete this.tabs[id];
                if (this.active == id) this.show("tab_Main");
            },
            getActiveTab: function () { return { id: this.active }; }
        };

        // Opens url (relative to ~/App/) in the tab id, or shows that tab when it is open.
        function addTab(id, title, url) {
            if (!tabpanel.tabs[id]) {
                var button = document.createElement("span");
                var link = button.appendChild(document.createElement("a"));
                link.href = "#";
                link.textContent = title;
                link.onclick = function () { tabpanel.show(id); return false; };
                if (id != "tab_Main") {
                    var close = button.appendChild(document.createElement("a"));
                    close.href = "#";
                    close.textContent = "×";
                    close.onclick = function () { tabpanel.kill(id); return false; };
                }
                document.getElementById("tabs").appendChild(button).insertAdjacentText("afterend", " | ");
                var frame = document.createElement("iframe");
                frame.id = id;
                frame.src = url;
                frame.style.cssText = "width:100%;height:600px;border:1px solid #ccc";
                document.getElementById("frames").appendChild(frame);
                tabpanel.tabs[id] = { button: button, frame: frame };
            }
            tabpanel.show(id);
        }

        // popup(win, title, url, [keyId, textId]) opens url (relative to win) in the dialog and keeps win and the ids;
        // popup(array) from a picker writes array[1] and array[2] into those elements of win and closes the dialog;
        // popup(win) alone only keeps win.
        var popupWin = null, popupIds = [];
        function popup(win, title, url, ids) {
            if (Array.isArray(win)) {
                for (var i = 0; i < 2; i++) {
                    var field = popupWin && popupWin.document.getElementById(popupIds[i]);
                    if (!field) continue;
                    field.value = win[i + 1];
                    field.dispatchEvent(new popupWin.Event("change"));
                }
                closeDialog();
                return;
            }
            popupWin = win;
            popupIds = ids || [];
            if (!url) return;
            document.getElementById("dialogTitle").textContent = title;
            document.getElementById("dialogFrame").src = new URL(url, win.location.href).href;
            document.getElementById("dialog").style.display = "";
        }
        function closeDialog() {
            document.getElementById("dialog").style.display = "none";
            document.getElementById("dialogFrame").src = "about:blank";
        }

        function showItems(code) {
            pageMethod("getMenus", { code: code, pwa: false }, function (r) {
                var box = document.getElementById("items"), groups = {};
                box.innerHTML = "";
                if (showError(r)) return;
                r.data.forEach(function (a) {
                    if (!groups[a.ParentCode]) {
                        groups[a.ParentCode] = box.appendChild(document.createElement("div"));
                        groups[a.ParentCode].textContent = a.ParentName + "：";
                    }
                    var link = groups[a.ParentCode].appendChild(document.createElement("a"));
                    link.href = "#";
                    link.textContent = a.Name;
                    link.onclick = function () { addTab("tab_" + a.Code, a.Name, a.Url); return false; };
                    link.insertAdjacentText("afterend", " ");
                });
            }, shell);
        }

        function notify() {
            pageMethod("getNotify", {}, function (r) {
                var m = /messenger:(\d+),remind:(\d+)/.exec(r) || ["", "", ""];
                document.getElementById("mails").textContent = m[1];
                document.getElementById("tasks").textContent = m[2];
            }, shell);
        }

        function exit() {
            pageMethod("Exit", {}, function (url) { location.href = url; }, shell);
        }

        pageMethod("appData", {}, function (r) {
            if (!showError(r)) document.getElementById("userName").textContent = r.data.name;
        }, shell);
        pageMethod("getMenu", { code: "", pwa: false }, function (r) {
            if (showError(r)) return;
            r.data.forEach(function (a) {
                var link = document.getElementById("roots").appendChild(document.createElement("a"));
                link.href = "#";
                link.textContent = a.Name;
                link.onclick = function () { showItems(a.Code); return false; };
                link.insertAdjacentText("afterend", " ");
            });
        }, shell);
        showItems("");
        notify();
        setInterval(notify, 60000);
        addTab("tab_Main", "桌面", "OA/OA.aspx");
    </script>
</body>
</html>
