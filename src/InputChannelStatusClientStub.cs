/*
 * Dispatches incoming IInputChannelStatusClient calls on the server side. Receive decodes a method
 * id, then either forwards the on-line channel count to the wrapped instance or releases
 * references through the connection handler. Either way it returns an empty reply. mReferenceCount
 * tracks how many remote references remain.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Rcmmi {
    internal class InputChannelStatusClientStub : IStub {
        internal InputChannelStatusClientStub(object key,
                                              int id,
                                              ConnectionHandler ch,
                                              IInterfaceBrokers brokers,
                                              IInputChannelStatusClient instance) {
            mModuleId = ch.GetModuleId("rcmmi");
            Key = key;
            Id = id;
            mConnection = ch;
            mBrokers = brokers;
            Instance = instance;
        }

        internal IInputChannelStatusClient Instance { get; }
        public int Id { get; }

        public object Key { get; }

        public bool LogCall(int methodId) {
            return true;
        }

        public ByteStream Receive(ByteStream data, ConnectionHandler ch) {
            ByteStream rep = null;

            // Reads and discards a leading byte so the reader sits at the method id.
            ByteMarshaller.Decode(data.Reader, ch);

            var methodId = IntMarshaller.Decode(data.Reader, ch);
            var functionID = (FunctionID) methodId;
            switch (functionID) {
                case FunctionID.INPUTCHANNELSTATUSCLIENT__REMOVE_REF:
                {
                    // amount is the number of references the peer drops; the count is lowered
                    // through the connection handler rather than changed directly.
                    var amount = IntMarshaller.Decode(data.Reader, ch);
                    DecreaseReferenceCountLocked(amount);
                    rep = ch.Allocate(0);
                    ch.Free(data);
                    break;
                }
                case FunctionID.INPUTCHANNELSTATUSCLIENT_NUMBER_OF_CHANNEL_ON_LINE_CHANGED:
                {
                    var nbOnLine = IntMarshaller.Decode(data.Reader, ch);
                    // The request buffer is freed once the argument is decoded, before the
                    // instance is called; data must not be read after this.
                    ch.Free(data);
                    Instance.NumberOfChannelOnLineChanged(nbOnLine);
                    var repSize = 0;
                    rep = ch.Allocate(repSize);
                    break;
                }
                default:
                    Dus.Fatal("Unsupported method: " + methodId);
                    break;
            }

            return rep;
        }

        public void IncreaseReferenceCount() {
            mReferenceCount++;
        }

        /// <summary>
        /// Subtracts amount and returns what is left: starting at 1, one IncreaseReferenceCount
        /// then amount 2 leaves 0, and the assert checks for a drop below zero.
        /// </summary>
        public int DecreaseReferenceCount(int amount) {
            mReferenceCount -= amount;
            Dus.Assert(mReferenceCount >= 0, "Negative reference count");
            return mReferenceCount;
        }

        private void DecreaseReferenceCountLocked(int amount) {
            mConnection.DecreaseStubReferenceCount(this, amount, typeof(IInputChannelStatusClient));
        }

        private readonly byte mModuleId;

        private readonly ConnectionHandler mConnection;

        private readonly IInterfaceBrokers mBrokers;

        /// <summary>
        /// Creation counts as the first reference.
        /// </summary>
        private int mReferenceCount = 1;
    }
}
