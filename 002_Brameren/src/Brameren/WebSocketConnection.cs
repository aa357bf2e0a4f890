/*
 * Adapts a WebSocketSharp socket to ServerConnection. It forwards the socket's message, error,
 * open and close events to the base handlers and can run connect and close on a background task.
 */
using UnityEngine;
using WebSocketSharp;

namespace Brameren
{
    public class WebSocketConnection : ServerConnection
    {
        private WebSocket ws;
        private bool async;
        private bool asyncIsClosing;

        public WebSocketConnection(string serverAddress, bool async)
        {
            ws = new WebSocket(serverAddress);
            ws.OnMessage += (sender, e) => DoMessage(e.Data);
            ws.OnError += (sender, e) => DoError(e.Message);
            ws.OnOpen += (sender, e) => DoOpen();
            ws.OnClose += (sender, e) => DoClose();
            // A second close handler clears asyncIsClosing once the socket reports that it has
            // closed.
            ws.OnClose += (sender, e) => AsyncClosingEnded();
            this.async = async;
        }

        public override void Connect()
        {
            Debug.BeginSample("connect ws");
            if (async)
            {
                // Runs the blocking connect on the thread pool so the caller returns at once;
                // IsConnecting and IsOpen then track its progress.
                System.Threading.Tasks.Task.Run(() => ws.Connect());
            }
            else
            {
                ws.Connect();
            }
            Debug.EndSample();
        }

        public override void Close()
        {
            Debug.BeginSample("close ws");
            if (async)
            {
                // Set before the background close starts, so IsClosing is already true while
                // ReadyState has not yet changed.
                asyncIsClosing = true;
                System.Threading.Tasks.Task.Run(() => ws.Close());
            }
            else
            {
                ws.Close();
            }
            Debug.EndSample();
        }

        public override void Send(string message)
        {
            Debug.BeginSample("send ws");
            ws.Send(message);
            Debug.EndSample();
        }

        private void AsyncClosingEnded()
        {
            asyncIsClosing = false;
        }

        public override bool IsOpen()
        {
            return ws != null && ws.ReadyState == WebSocketState.Open;
        }

        public override bool IsClosed()
        {
            return ws != null && ws.ReadyState == WebSocketState.Closed;
        }

        public override bool IsConnecting()
        {
            return ws != null && ws.ReadyState == WebSocketState.Connecting;
        }

        public override bool IsClosing()
        {
            return asyncIsClosing || (ws != null && ws.ReadyState == WebSocketState.Closing);
        }

    }
}
