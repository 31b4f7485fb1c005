/*
 * Drives a print service that listens for WebSocket connections on local port 13528. Print
 * serializes a PrintDomain request, splices raw values into it and sends it, opening the
 * connection first if needed. Replies arrive asynchronously in onMessage, and socket errors arrive
 * in WebSocket_Error; both report through PrintSuccessCallback. The socket and the callback are
 * static, so every instance shares one connection and one callback, while isOpen belongs to each
 * instance. Set printSuccessCallback before calling Open or Print, because the handlers invoke it
 * directly.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SuperSocket.ClientEngine;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using WebSocket4Net;

namespace CaiNiaoPrintEx
{
    public class CaiNiaoPrintCloud
    {
        /// <summary>
        /// Set by Open and cleared by Close or by a failed send. Print reopens whenever it is
        /// false, even if the shared socket is already open.
        /// </summary>
        public bool isOpen = false;
        /// <summary>
        /// Shared by all instances and created only once, by Open. Close leaves the object in
        /// place, so a later Open reconnects the same socket.
        /// </summary>
        private static WebSocket _webSocket;

        /// <summary>
        /// The backing field is static, so assigning through any instance replaces the callback for
        /// all of them.
        /// </summary>
        private static PrintSuccessCallback _printSuccessCallback;
        public PrintSuccessCallback printSuccessCallback
        {
            get { return _printSuccessCallback; }
            set
            {
                _printSuccessCallback = value;
            }
        }

        /// <summary>
        /// Acts only on replies whose cmd is print and that carry a status; it ignores every other
        /// message. Status success reports true with the preview list, which is empty when
        /// previewImage is absent. Any other status reports false with a fixed message. A parse or
        /// lookup failure, including a message that is not a JSON object, reports the raw message
        /// followed by the exception text.
        /// </summary>
        public void onMessage(object sender, MessageReceivedEventArgs e)
        {
            string json = "";
            try
            {
                json = e.Message;
                var contentJO = JsonConvert.DeserializeObject(json) as JObject;
                if (contentJO["cmd"] != null && contentJO["cmd"].ToString() == "print")
                {
                    if (contentJO["status"] != null)
                    {
                        if (contentJO["status"].ToString() == "success")
                        {
                            List<string> previewAddress = new List<string>();
                            if (contentJO["previewImage"] != null)
                            {
                                foreach (var item in contentJO["previewImage"])
                                {
                                    previewAddress.Add(item.ToString());
                                }
                            }

                            _printSuccessCallback(true, "", previewAddress);
                        }
                        else
                        {
                            _printSuccessCallback(false, "打印失败", null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _printSuccessCallback(false, json + ";" + ex.ToString(), null);
            }
        }

        /// <summary>
        /// Returns an empty string once the request is handed to the socket, and a failure message
        /// otherwise. The print result itself comes later, through onMessage.
        /// </summary>
        public string Print(PrintDomain printDomain, Dictionary<string, string> dicParam)
        {
            if (!isOpen || _webSocket.State == WebSocketState.Closed || _webSocket.State == WebSocketState.None)
            {
                this.Open();
            }
            string jsonData = JsonConvert.SerializeObject(printDomain);
            foreach (var item in dicParam)
            {
                // Replaces each quoted key in the serialized JSON with its value, unquoted, so raw
                // JSON can be inserted. Example: contents ["doc1"] with dicParam {doc1: {"a":1}}
                // becomes contents [{"a":1}]. A key matches anywhere in the text, including
                // property names.
                jsonData = jsonData.Replace("\"" + item.Key + "\"", item.Value);
            }
            // Open only starts the connection, so this polls every 10 ms until the state leaves
            // Connecting. The caller is blocked meanwhile.
            while (_webSocket.State == WebSocketState.Connecting)
            {
                Thread.Sleep(10);
            }
            if ((_webSocket != null && _webSocket.State == WebSocketState.Open))
            {
                _webSocket.Send(jsonData);
            }
            else
            {
                // Clearing the flag makes the next Print call Open again.
                isOpen = false;
                return "发送数据失败!请检查打印组件是否正常";
            }
            return "";
        }

        /// <summary>
        /// Does nothing unless this instance opened the socket. Otherwise it closes the socket if
        /// it is open or still connecting.
        /// </summary>
        public void Close()
        {
            if (!isOpen)
            {
                return;
            }
            if (_webSocket.State == WebSocketState.Open || _webSocket.State == WebSocketState.Connecting)
            {
                _webSocket.Close();
            }
            isOpen = false;
        }

        /// <summary>
        /// Event handlers are attached only when the socket is first created, so repeated Open
        /// calls add no duplicate subscriptions. isOpen becomes true as soon as connecting starts,
        /// before the connection is known to succeed.
        /// </summary>
        public void Open()
        {
            if (_webSocket == null)
            {
                _webSocket = new WebSocket("ws://127.0.0.1:13528");
                _webSocket.Error += new EventHandler<ErrorEventArgs>(WebSocket_Error);

                _webSocket.MessageReceived += new EventHandler<MessageReceivedEventArgs>(onMessage);
                // UnobservedTaskException is a process-wide event, so this handler affects tasks
                // across the whole application.
                TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            }
            if (_webSocket.State != WebSocketState.Connecting && _webSocket.State != WebSocketState.Open)
            {
                _webSocket.Open();
            }
            isOpen = true;
        }

        /// <summary>
        /// Marks each unobserved task exception as observed, so it is not escalated further.
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            e.SetObserved();
        }

        private void WebSocket_Error(object sender, ErrorEventArgs e)
        {
            if (e.Exception is System.Net.Sockets.SocketException)
            {
                System.Net.Sockets.SocketException ex = e.Exception as System.Net.Sockets.SocketException;
                // Socket error code 10061 gets a fixed message about the print component not being
                // reachable. Every other error reports the full exception text.
                if (ex.ErrorCode == 10061)
                {
                    _printSuccessCallback(false, "无法连接到打印组件，请确定是否启动了打印组件", null);
                    return;
                }
            }
            _printSuccessCallback(false, "打印发生异常：" + e.Exception.ToString(), null);
        }

        /// <summary>
        /// previewAddress is null on failure and a list, possibly empty, on success.
        /// </summary>
        public delegate void PrintSuccessCallback(bool status, string message, List<string> previewAddress);
    }
}
