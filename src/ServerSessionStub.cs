// AUTOMATICALLY GENERATED FILE - DO NOT EDIT!
namespace Ixvera.IFace.Rcmmi
{
	using dus = Ixvera.Proglibs.Dus;
	using ipc2 = Ixvera.Proglibs.Ipc2;

    internal class ServerSessionStub : ipc2.IStub
    {
		private readonly byte mModuleId;
		private readonly ipc2.ConnectionHandler mConnection;
		private readonly IInterfaceBrokers mBrokers;
        internal ServerSessionStub(object key, int id, 
                ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, IServerSession instance)
        {
            mModuleId = ch.GetModuleId("rcmmi");

			Key = key;
			Id = id;
			mConnection = ch;
			mBrokers = brokers;
            Instance = instance;
        }

		internal IServerSession Instance { get; }
		public int Id { get; }

        public object Key { get; }

		public bool LogCall(int methodId)
		{
            return true;
		}

        public ipc2.ByteStream Receive(ipc2.ByteStream data, ipc2.ConnectionHandler ch)
        {
			ipc2.ByteStream ret = null;

            ipc2.ByteMarshaller.Decode(data.Reader, ch);
            var methodID = ipc2.IntMarshaller.Decode(data.Reader, ch);
            var id = (FunctionID) methodID;
            switch (id)
            {
                case FunctionID.SERVERSESSION__REMOVE_REF:
				{
					var amount = ipc2.IntMarshaller.Decode(data.Reader, ch);

					DecreaseReferenceCountLocked(amount);

					ret = ch.Allocate(0);
					ch.Free(data);
					break;
				}
                case FunctionID.SERVERSESSION_UNREGISTER_CLIENT:
				{
					ch.Free(data);

					Instance.UnregisterClient();

					var size = 0;
					ret = ch.Allocate(size);
					break;
				}
                case FunctionID.SERVERSESSION_GET_WSD_PRINT_SETTINGS_SERVER:
				{
					ch.Free(data);

					var wsdPrintSettingsServer = Instance.GetWsdPrintSettingsServer();

					var size = 0;
					size += WsdPrintSettingsServerMarshaller.SizeOf(wsdPrintSettingsServer);

					ret = ch.Allocate(size);
					WsdPrintSettingsServerMarshaller.Encode(ret.Writer, wsdPrintSettingsServer, ch, mBrokers);
					break;
				}
                case FunctionID.SERVERSESSION_GET_IPP_SETTINGS_SERVER:
				{
					ch.Free(data);

					var ippSettingsServer = Instance.GetIppSettingsServer();

					var size = 0;
					size += IppSettingsServerMarshaller.SizeOf(ippSettingsServer);

					ret = ch.Allocate(size);
					IppSettingsServerMarshaller.Encode(ret.Writer, ippSettingsServer, ch, mBrokers);
					break;
				}
                case FunctionID.SERVERSESSION_GET_UNIFLOW_SETTINGS_SERVER:
				{
					ch.Free(data);

					var uniflowSettingsServer = Instance.GetUniflowSettingsServer();

					var size = 0;
					size += UniflowSettingsServerMarshaller.SizeOf(uniflowSettingsServer);

					ret = ch.Allocate(size);
					UniflowSettingsServerMarshaller.Encode(ret.Writer, uniflowSettingsServer, ch, mBrokers);
					break;
				}
                case FunctionID.SERVERSESSION_GET_SNMP_SETTINGS_SERVER:
				{
					ch.Free(data);

					var snmpSettingsServer = Instance.GetSnmpSettingsServer();

					var size = 0;
					size += SnmpSettingsServerMarshaller.SizeOf(snmpSettingsServer);

					ret = ch.Allocate(size);
					SnmpSettingsServerMarshaller.Encode(ret.Writer, snmpSettingsServer, ch, mBrokers);
					break;
				}
                default:
                    dus.Dus.Fatal("Unsupported method: " + methodID);
                    break;
            }

			return ret;
        }

        public void IncreaseReferenceCount()
        {
            mReferenceCount++;
        }

		private int mReferenceCount = 1;
        public int DecreaseReferenceCount(int amount)
        {
            mReferenceCount -= amount;
            dus.Dus.Assert(mReferenceCount >= 0, "Negative reference count");

            return mReferenceCount;
        }

		private void DecreaseReferenceCountLocked(int amount)
        {
			mConnection.DecreaseStubReferenceCount(this, amount, typeof(IServerSession));
        }
    }
}
