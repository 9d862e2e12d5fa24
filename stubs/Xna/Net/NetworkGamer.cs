// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Net.NetworkGamer and LocalNetworkGamer: gamers of an
// in-process session; a local gamer's packets go straight into the other gamers' queues.
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Only IsGuest and IsLocal are added; XNA's IsHost, Machine and IsReady are absent.
    /// </summary>
    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(string gamertag, bool isGuest, bool isLocal)
            : base(gamertag)
        {
            IsGuest = isGuest;
            IsLocal = isLocal;
        }

        public bool IsGuest { get; private set; }
        public bool IsLocal { get; private set; }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        internal readonly NetworkSession Session;
        readonly Queue<KeyValuePair<byte[], NetworkGamer>> inbox = new Queue<KeyValuePair<byte[], NetworkGamer>>();

        internal LocalNetworkGamer(NetworkSession session, SignedInGamer signedInGamer)
            : base(signedInGamer.Gamertag, signedInGamer.IsGuest, true)
        {
            Session = session;
            SignedInGamer = signedInGamer;
        }

        public SignedInGamer SignedInGamer { get; private set; }

        public bool IsDataAvailable
        {
            get { return inbox.Count > 0; }
        }

        // Every other gamer of the session gets a copy; the writer is emptied.
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            // The options are ignored: every packet arrives in send order, even without Reliable,
            // where XNA may drop or reorder.
            byte[] packet = data.TakeData();
            foreach (NetworkSession member in Session.Members)
            {
                foreach (LocalNetworkGamer gamer in member.LocalGamers)
                {
                    if (gamer != this)
                    {
                        gamer.inbox.Enqueue(new KeyValuePair<byte[], NetworkGamer>(packet, member.SeenAs(this)));
                    }
                }
            }
        }

        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<byte[], NetworkGamer> packet = inbox.Dequeue();
            data.SetData(packet.Key);
            sender = packet.Value;
            return packet.Key.Length;
        }
    }
}
