// AUTOMATICALLY GENERATED FILE - DO NOT EDIT!
#pragma warning disable 1591

namespace Ixvera.IFace.Rcmmi
{
	using System;
	using System.Collections.Generic;
	using dus = Ixvera.Proglibs.Dus;
	using ipc2 = Ixvera.Proglibs.Ipc2;

	internal class SettingsProxy : ISettings, ipc2.IProxy
	{
		// finalizable.
		public int StubId { get; }

		bool mDisposed;
		ipc2.ConnectionHandler mConnectionHandler;
		private readonly IInterfaceBrokers mBrokers;
		private byte mModuleId;

		private int mReferenceCount = 1;

		internal SettingsProxy(int stubId, ipc2.ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
		{
			StubId = stubId;

			mConnectionHandler = connectionHandler;
			mBrokers = brokers;
			mModuleId = mConnectionHandler.GetModuleId("rcmmi");
		}

		~SettingsProxy()
		{
			try
			{
			    if (!mDisposed) ReleaseReferences();
			}
			catch (Exception){}
		}

		public void ReleaseReferences()
		{
			mDisposed = true;

			if (mConnectionHandler.IsConnected)
			{
				var toSend = mConnectionHandler.Allocate(13);
				ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
				ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
				ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SETTINGS__REMOVE_REF, mConnectionHandler);
				ipc2.IntMarshaller.Encode(toSend.Writer, mReferenceCount, mConnectionHandler);
				var reply = mConnectionHandler.Send(toSend, true);
				mConnectionHandler.Free(reply);
			}
			mConnectionHandler.RemoveProxy(StubId);
		}

		public void IncreaseReferenceCount()
		{
			lock (this)
			{
				mReferenceCount++;
			}
		}

		public List<SettingItem> GetSetting(List<string> keys)
		{
			var size = 9;
			size += SettingKeysMarshaller.SizeOf(keys);
			var toSend = mConnectionHandler.Allocate(size);
			ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SETTINGS_GET_SETTING, mConnectionHandler);
			SettingKeysMarshaller.Encode(toSend.Writer, keys, mConnectionHandler, mBrokers);
			var reply = mConnectionHandler.Send(toSend, true);
			dus.Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'Settings.GetSetting' has a return value or out params!");
			var ret = SettingItemsMarshaller.Decode(reply.Reader, mConnectionHandler, mBrokers);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
			return ret;
		}

		public void SetSetting(List<SettingItem> items)
		{
			var size = 9;
			size += SettingItemsMarshaller.SizeOf(items);
			var toSend = mConnectionHandler.Allocate(size);
			ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SETTINGS_SET_SETTING, mConnectionHandler);
			SettingItemsMarshaller.Encode(toSend.Writer, items, mConnectionHandler, mBrokers);
			var reply = mConnectionHandler.Send(toSend, true);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
		}

		public PossibleValues GetPossibleValues(string key)
		{
			var size = 9;
			size += ipc2.StringMarshaller.SizeOf(key);
			var toSend = mConnectionHandler.Allocate(size);
			ipc2.IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
			ipc2.ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
			ipc2.IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SETTINGS_GET_POSSIBLE_VALUES, mConnectionHandler);
			ipc2.StringMarshaller.Encode(toSend.Writer, key, mConnectionHandler);
			var reply = mConnectionHandler.Send(toSend, true);
			dus.Dus.Assert(reply != null, "The connection was lost unexpectedly during method call but 'Settings.GetPossibleValues' has a return value or out params!");
			var ret = PossibleValuesMarshaller.Decode(reply.Reader, mConnectionHandler, mBrokers);
			mConnectionHandler.Free(reply);
			GC.KeepAlive(this);
			return ret;
		}

	}
}
