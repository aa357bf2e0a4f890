/*
 * An in-memory ServerConnection that answers each sent message within Send instead of using a
 * network. Connect and Close only flip a flag and call DoOpen or DoClose. Send parses the envelope
 * built by ServerMessenger, routes the payload to the StubContext registered for its "uid", and
 * passes a reply with the same id and index to DoMessage. Messages marked noreply get no answer.
 */
using System.Collections.Generic;

namespace Brameren
{
    public class StubConnection : ServerConnection
    {
        /// <summary>
        /// Handlers keyed by uid; a message whose uid has no entry is logged and answered with
        /// "{}".
        /// </summary>
        private Dictionary<string, StubContext> contexts = new Dictionary<string, StubContext>();

        private bool connected;

        public StubConnection()
        {
        }

        public override void Connect()
        {
            connected = true;
            DoOpen();
        }

        public override void Close()
        {
            connected = false;
            DoClose();
        }

        public override void Send(string message)
        {
            List<ParseNode> nodes = Parse.Tree(message, 0)[0].value as List<ParseNode>;
            if (nodes == null)
            {
                return;
            }

            string msgId = null;
            int index = 0;
            List<ParseNode> payload = null;

            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].token != ParseToken.Let)
                {
                    continue;
                }

                switch (nodes[i].value as string)
                {
                    case "id":
                        msgId = (string)nodes[i + 1].value;
                        break;
                    case "index":
                        // The parser yields integer values as long, so the index is unboxed as
                        // long before narrowing to int.
                        index = (int)(long)nodes[i + 1].value;
                        break;
                    case "payload":
                        payload = (List<ParseNode>)nodes[i + 1].value;
                        break;
                    // A noreply key anywhere in the envelope ends Send without producing any
                    // reply.
                    case "noreply":
                        return;
                }
            }

            string msg = HandleMessage(msgId, payload);
            Json json = new Json();
            json.BeginObject()
                .Name("id").Value(msgId)
                .Name("index").Value((long)index)
                .Name("ts").Value(TimeHelper.clientTime)
                .Name("payload").Verbatim(msg)
                .EndObject();

            DoMessage(json.ToString());
        }

        public override bool IsOpen()
        {
            return connected;
        }

        public override bool IsClosed()
        {
            return !connected;
        }

        /// <summary>
        /// The stub is never connecting or closing, so callers only ever see it as open or closed.
        /// </summary>
        public override bool IsConnecting()
        {
            return false;
        }

        public override bool IsClosing()
        {
            return false;
        }

        /// <summary>
        /// The handshake is answered with an empty object. Other messages use the first "uid" key
        /// in the payload, or an empty uid when the payload or key is missing.
        /// </summary>
        private string HandleMessage(string msgId, List<ParseNode> payload)
        {
            if (msgId == "gu3session")
            {
                return "{}";
            }

            string uid = string.Empty;
            if (payload != null)
            {
                for (int i = 0; i < payload.Count; i++)
                {
                    if (payload[i].token != ParseToken.Let)
                    {
                        continue;
                    }
                    if ((payload[i].value as string) != "uid")
                    {
                        continue;
                    }

                    uid = payload[i + 1].value as string;
                    break;
                }
            }

            if (contexts.ContainsKey(uid))
            {
                return contexts[uid].Execute(msgId, payload);
            }

            Debug.LogErrorf("[stub]unhandled message: {0}, uid={1}", msgId, uid);
            return "{}";
        }

        /// <summary>
        /// Registering the same uid again replaces the earlier context.
        /// </summary>
        public void RegisterContext(string uid, StubContext context)
        {
            context.SetUid(uid);
            contexts[uid] = context;
        }

    }
}
