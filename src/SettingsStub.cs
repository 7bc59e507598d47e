// AUTOMATICALLY GENERATED FILE - DO NOT EDIT!
namespace Ixvera.IFace.Rcmmi
{
	using dus = Ixvera.Proglibs.Dus;
	using ipc2 = Ixvera.Proglibs.Ipc2;

    internal class SettingsStub : ipc2.IStub
    {
		private readonly byte mModuleId;
		private readonly ipc2.ConnectionHandler mConnection;
		private readonly IInterfaceBrokers mBrokers;
        internal SettingsStub(object key, int id, 
                ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, ISettings instance)
        {
            mModuleId = ch.GetModuleId("rcmmi");

			Key = key;
			Id = id;
			mConnection = ch;
			mBrokers = brokers;
            Instance = instance;
        }

		internal ISettings Instance { get; }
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
                case FunctionID.SETTINGS__REMOVE_REF:
				{
					var amount = ipc2.IntMarshaller.Decode(data.Reader, ch);

					DecreaseReferenceCountLocked(amount);

					ret = ch.Allocate(0);
					ch.Free(data);
					break;
				}
                case FunctionID.SETTINGS_GET_SETTING:
				{
					var keys = SettingKeysMarshaller.Decode(data.Reader, ch, mBrokers);
					ch.Free(data);

					var returnValue = Instance.GetSetting(keys);

					var size = 0;
					size += SettingItemsMarshaller.SizeOf(returnValue);

					ret = ch.Allocate(size);
					SettingItemsMarshaller.Encode(ret.Writer, returnValue, ch, mBrokers);
					break;
				}
                case FunctionID.SETTINGS_SET_SETTING:
				{
					var items = SettingItemsMarshaller.Decode(data.Reader, ch, mBrokers);
					ch.Free(data);

					Instance.SetSetting(items);

					var size = 0;
					ret = ch.Allocate(size);
					break;
				}
                case FunctionID.SETTINGS_GET_POSSIBLE_VALUES:
				{
					var key = ipc2.StringMarshaller.Decode(data.Reader, ch);
					ch.Free(data);

					var possibleValues = Instance.GetPossibleValues(key);

					var size = 0;
					size += PossibleValuesMarshaller.SizeOf(possibleValues);

					ret = ch.Allocate(size);
					PossibleValuesMarshaller.Encode(ret.Writer, possibleValues, ch, mBrokers);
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
			mConnection.DecreaseStubReferenceCount(this, amount, typeof(ISettings));
        }
    }
}
