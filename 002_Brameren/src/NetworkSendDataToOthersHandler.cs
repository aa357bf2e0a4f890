/*
 * Lets a client send a string to the other clients in the room under a data type, and runs the
 * callbacks registered locally for that type when such a message arrives. A registry maps each
 * NetworkSendDataTypes value to one settings object holding a multicast callback and a reliability
 * flag. Messages travel as event code 3 with the payload [type, data]. Two console commands send a
 * test message and register a logging callback.
 */
using System.Collections.Generic;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using Opencoding.NetworkEventSystem;

public class NetworkSendDataToOthersHandler : SingleSceneSingleton<NetworkSendDataToOthersHandler>
{
    private class SendDataSettings
    {
        public NetworkSendDataTypes sendDataType;
        public bool sendReliable = true;

        /// <summary>
        /// AddCallback appends to this delegate and RemoveCallback subtracts from it, so a handler
        /// added twice runs twice.
        /// </summary>
        public event System.Action<string> callback;

        public SendDataSettings(NetworkSendDataTypes sendDataType, System.Action<string> callback, bool sendReliable = true)
        {
            this.sendDataType = sendDataType;
            this.callback += callback;
            this.sendReliable = sendReliable;
        }

        /// <summary>
        /// Null nodes and empty invocation lists are skipped. Each callback receives only the
        /// string, not the sender id.
        /// </summary>
        public void TriggerCallback(SendDataNode dataNode)
        {
            if (dataNode == null)
            {
                return;
            }

            if (callback != null)
            {
                callback(dataNode.data);
            }
        }
    }

    private class SendDataNode
    {
        public NetworkSendDataTypes sendDataType;
        public string data;

        public SendDataNode(NetworkSendDataTypes sendDataType, string data)
        {
            this.sendDataType = sendDataType;
            this.data = data;
        }

        /// <summary>
        /// A malformed payload leaves the type at its default value and data null.
        /// </summary>
        public SendDataNode(object callData)
        {
            object[] dataList = (object[])callData;
            if (dataList == null || dataList.Length != 2)
            {
                return;
            }

            this.sendDataType = (NetworkSendDataTypes)dataList[0];
            this.data = (string)dataList[1];
        }

        public object[] GetObjectList()
        {
            return new object[] { sendDataType, data };
        }
    }

    #region NETWORK

    private Dictionary<NetworkSendDataTypes, SendDataSettings> dataSettings = new Dictionary<NetworkSendDataTypes, SendDataSettings>();

    protected override void Awake()
    {
        SetInstance(this);
        PhotonNetwork.OnEventCall += OnEvent;
        CommandHandlers.RegisterCommandHandlers(typeof(NetworkSendDataToOthersHandler));
    }

    protected override void OnDestroy()
    {
        CommandHandlers.UnregisterCommandHandlers(typeof(NetworkSendDataToOthersHandler));
        PhotonNetwork.OnEventCall -= OnEvent;
        base.OnDestroy();
    }

    /// <summary>
    /// The first registration for a type creates its settings with sendReliable true; later ones
    /// only extend the callback list. Calls made before the handler exists are dropped.
    /// </summary>
    public static void AddCallback(NetworkSendDataTypes sendDataType, System.Action<string> callback)
    {
        if (!SingleSceneSingleton<NetworkSendDataToOthersHandler>.Exists)
        {
            return;
        }

        if (!SingleSceneSingleton<NetworkSendDataToOthersHandler>.Instance.dataSettings.ContainsKey(sendDataType))
        {
            SendDataSettings settings = new SendDataSettings(sendDataType, callback);
            SingleSceneSingleton<NetworkSendDataToOthersHandler>.Instance.dataSettings.Add(sendDataType, settings);
        }
        else
        {
            SingleSceneSingleton<NetworkSendDataToOthersHandler>.Instance.dataSettings[sendDataType].callback += callback;
        }

    }

    public static void RemoveCallback(NetworkSendDataTypes sendDataType, System.Action<string> callback)
    {
        if (!SingleSceneSingleton<NetworkSendDataToOthersHandler>.Exists)
        {
            return;
        }

        if (!SingleSceneSingleton<NetworkSendDataToOthersHandler>.Instance.dataSettings.ContainsKey(sendDataType))
        {
            return;
        }
        
        SingleSceneSingleton<NetworkSendDataToOthersHandler>.Instance.dataSettings[sendDataType].callback -= callback;
    }

    /// <summary>
    /// Sends nothing when offline, when the handler is absent, or when this client has no
    /// registration for the type. The reliability flag comes from that registration, so a sender
    /// must add a callback for the type first.
    /// </summary>
    public static void SendDataToOtherPlayers(NetworkSendDataTypes sendDataType, string data)
    {
        if (!SingleSceneSingleton<NetworkSendDataToOthersHandler>.Exists ||
            !NetworkConnectionManager.IsConnectedAndReady ||
            !Singleton<GameController>.Instance.GameModeData.isOnline)
        {
            return;
        }

        if (!SingleSceneSingleton<NetworkSendDataToOthersHandler>.Instance.dataSettings.ContainsKey(sendDataType))
        {
            return;
        }

        bool useReliable = SingleSceneSingleton<NetworkSendDataToOthersHandler>.Instance.dataSettings[sendDataType].sendReliable;

        SendDataNode sendDataNode = new SendDataNode(sendDataType, data);
        PhotonNetwork.RaiseEvent(3, sendDataNode.GetObjectList(), useReliable, null);
    }

    void OnEvent(byte eventcode, object content, int senderid)
    {
        if (eventcode != 3)
        {
            return;
        }

        SendDataNode sendDataNode = new SendDataNode(content);
        if (sendDataNode == null)
        {
            return;
        }

        if (!dataSettings.ContainsKey(sendDataNode.sendDataType))
        {
            return;
        }

        // The sender never gets here for its own message, because the event is raised with default
        // options.
        dataSettings[sendDataNode.sendDataType].TriggerCallback(sendDataNode);
    }

    [CommandHandler(Name = "NetworkSendDataToOthers")]
    static void NetworkSendDataToOthers()
    {
        if (!SingleSceneSingleton<NetworkSendDataToOthersHandler>.Exists)
        {
            return;
        }

        string testData = "Test message from user: " + PhotonNetwork.player.ID;

        SendDataToOtherPlayers(NetworkSendDataTypes.Basic, testData);
    }

    [CommandHandler(Name = "NetworkAddSendDataToOthersCallback")]
    static void NetworkAddSendDataToOthersCallback()
    {
        if (!SingleSceneSingleton<NetworkSendDataToOthersHandler>.Exists)
        {
            return;
        }

        // Empty messages are ignored; others are logged at error level so they stand out in the
        // console.
        System.Action<string> callback = (string data) =>
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            Debug.LogError(data);
        };

        AddCallback(NetworkSendDataTypes.Basic, callback);
    }
    #endregion
}
