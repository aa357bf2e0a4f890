using System;

namespace Brameren
{
    /// <summary>
    /// A connection to the game server that ServerMessenger drives. Implementations report what
    /// happens through DoOpen, DoClose, DoMessage and DoError, which raise the events; those may
    /// be raised on another thread.
    /// </summary>
    public abstract class ServerConnection
    {
        public event Action OnOpen;
        public event Action OnClose;
        public event Action<string> OnMessage;
        public event Action<string> OnError;

        public abstract void Connect();
        public abstract void Close();
        public abstract void Send(string message);
        public abstract bool IsOpen();
        public abstract bool IsClosed();
        public abstract bool IsConnecting();
        public abstract bool IsClosing();

        protected void DoOpen()
        {
            if (OnOpen != null) OnOpen();
        }

        protected void DoClose()
        {
            if (OnClose != null) OnClose();
        }

        protected void DoMessage(string message)
        {
            if (OnMessage != null) OnMessage(message);
        }

        protected void DoError(string error)
        {
            if (OnError != null) OnError(error);
        }
    }
}
