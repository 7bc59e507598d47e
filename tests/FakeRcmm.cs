/*
 * FakeRcmm answers the WSD, IPP, Uniflow and SNMP getters with fixed values, and records
 * registrations and the channel client so tests can inspect or call them. FakeSettings returns
 * "name:key" for any key that was not set. FakeChannelClient records the counts it is sent, and
 * CountingBroker counts what the connector asks it to build. ServedTests sets the port once per
 * process, and each test object registers at most one server, which its Dispose unregisters.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvera.IFace.Rcmmi;

// The tests' own settings service: what a server program registers with RcmmConnector.
// One object serves as the session and every settings server it hands out.
class FakeRcmm : IRcmm, IServerSession, IWsdPrintSettingsServer, IIppSettingsServer, IUniflowSettingsServer, ISnmpSettingsServer, IInputChannelStatusServer
{
	/// <summary>
	/// One FakeSettings per name, made on first request and kept afterwards. Values set under a
	/// name survive a released proxy.
	/// </summary>
	private readonly Dictionary<string, FakeSettings> mSettings = new Dictionary<string, FakeSettings>();

	/// <summary>
	/// When set, FakeSettings.GetPossibleValues answers with SubKeys null, which the server cannot
	/// send.
	/// </summary>
	public bool NullSubKeys;
	/// <summary>
	/// Holds the names in call order, plus "unregistered" for each UnregisterClient.
	/// </summary>
	public readonly List<string> Clients = new List<string>();
	/// <summary>
	/// The last client passed in. Tests call it to push a change from the server's side.
	/// </summary>
	public IInputChannelStatusClient ChannelClient;
	public int JobInfoPersistenceTime;

	/// <summary>
	/// The second alert leaves SeverityLevelCritical at its default and has a null Description, so
	/// the round trip covers both.
	/// </summary>
	public static readonly List<AlertErrorInformation> Alerts = new List<AlertErrorInformation>
	{
		new AlertErrorInformation { AlertCode = "10001", SeverityLevelCritical = true, TrainingLevel = "operator", Group = "paper", Description = "Paper jam" },
		new AlertErrorInformation { AlertCode = "20002", TrainingLevel = "service", Group = "toner", Description = null },
	};

	public ISettings GetSettingsServer(string name)
	{
		lock (mSettings)
		{
			if (!mSettings.TryGetValue(name, out FakeSettings settings))
			{
				mSettings[name] = settings = new FakeSettings(name, this);
			}
			return settings;
		}
	}

	public IServerSession RegisterClient(string name)
	{
		Clients.Add(name);
		return this;
	}

	public void UnregisterClient()
	{
		Clients.Add("unregistered");
	}

	public IWsdPrintSettingsServer GetWsdPrintSettingsServer() { return this; }
	public IIppSettingsServer GetIppSettingsServer() { return this; }
	public IUniflowSettingsServer GetUniflowSettingsServer() { return this; }
	public ISnmpSettingsServer GetSnmpSettingsServer() { return this; }

	bool IWsdPrintSettingsServer.GetEnabled() { return true; }
	public int GetMetaDataVersion() { return 3; }
	public string GetEndPointReferenceAddress() { return "urn:uuid:7f2c"; }
	public string GetXAddress() { return "http://printer:5357/wsd"; }
	public string GetPresentationUrl() { return "http://printer/"; }
	public string GetManufacturerUrl() { return "http://maker/"; }
	public string GetDeviceIdCmdSet() { return null; }
	public int GetWsdInstanceId() { return 42; }

	bool IIppSettingsServer.GetEnabled() { return true; }

	bool IUniflowSettingsServer.GetEnabled() { return false; }
	public string GetServerUrl() { return "https://uniflow:8443"; }
	public bool GetAllowSelfsigned() { return true; }

	public IInputChannelStatusServer GetInputChannelStatusServer(IInputChannelStatusClient client)
	{
		ChannelClient = client;
		// The callback happens before this call returns, while the client is still waiting for its
		// answer.
		client.NumberOfChannelOnLineChanged(2);
		return this;
	}

	bool ISnmpSettingsServer.GetEnabled() { return true; }
	public bool GetJobMibEnabled() { return false; }
	public void SetJobInfoPersistenceTime(int jobPersistenceTime) { JobInfoPersistenceTime = jobPersistenceTime; }
	public int GetJobInfoPersistenceTime() { return JobInfoPersistenceTime; }
	public List<AlertErrorInformation> GetSnmpAlertErrorInfoList() { return Alerts; }

	public int GetNumberOfChannelOnLine() { return 2; }
}

class FakeSettings : ISettings
{
	private readonly string mName;
	private readonly FakeRcmm mServer;
	private readonly Dictionary<string, string> mValues = new Dictionary<string, string>();

	public FakeSettings(string name, FakeRcmm server)
	{
		mName = name;
		mServer = server;
	}

	public List<SettingItem> GetSetting(List<string> keys)
	{
		// A key that was never set gets name and key joined by a colon, so "printer" and "a" give
		// "printer:a".
		return keys.Select(key => new SettingItem { Key = key, Value = mValues.TryGetValue(key, out string value) ? value : mName + ":" + key }).ToList();
	}

	public void SetSetting(List<SettingItem> items)
	{
		foreach (SettingItem item in items)
		{
			mValues[item.Key] = item.Value;
		}
	}

	public PossibleValues GetPossibleValues(string key)
	{
		if (mServer.NullSubKeys)
		{
			// Values keeps its default.
			return new PossibleValues { SubKeys = null };
		}
		return new PossibleValues { SubKeys = new List<string> { key + ".a", key + ".b" }, Values = new List<List<string>> { new List<string> { "1", "2" }, new List<string> { mName } } };
	}
}

// The client's object that the SNMP server calls back.
class FakeChannelClient : IInputChannelStatusClient
{
	public readonly List<int> Changes = new List<int>();

	public void NumberOfChannelOnLineChanged(int nbOnLine)
	{
		Changes.Add(nbOnLine);
	}
}

// Brokers that count the settings stubs and proxies they make.
class CountingBroker : InterfaceBroker
{
	/// <summary>
	/// Counts stubs and proxies together.
	/// </summary>
	public int Made;

	public override Ixvera.Proglibs.Ipc2.IProxy MakeSettingsProxy(int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers)
	{
		Made++;
		return base.MakeSettingsProxy(id, ch, brokers);
	}

	public override Ixvera.Proglibs.Ipc2.IStub MakeSettingsStub(object key, int id, Ixvera.Proglibs.Ipc2.ConnectionHandler ch, IInterfaceBrokers brokers, ISettings instance)
	{
		Made++;
		return base.MakeSettingsStub(key, id, ch, brokers, instance);
	}
}

class CountingBrokers : IInterfaceBrokers
{
	public InterfaceBroker Rcmmi { get; } = new CountingBroker();
}

// Registers the fake server on demand and unregisters it after each test, on a port of the tests' own,
// so that an example server on the default port doesn't get in the way.
public abstract class ServedTests : System.IDisposable
{
	static ServedTests()
	{
		// Runs before the first test object is made, so every connection in the process uses
		// 47199.
		System.Environment.SetEnvironmentVariable("IPC2_PORT", "47199");
	}

	internal readonly FakeRcmm mServer = new FakeRcmm();
	private bool mServing;

	internal IRcmm Serve()
	{
		// Registers the server and then connects. A test calls this at most once, since Dispose
		// unregisters only one server.
		RcmmConnector.RegisterServer(mServer);
		mServing = true;
		return RcmmConnector.Connect();
	}

	internal void StopServing()
	{
		RcmmConnector.UnregisterServer();
		mServing = false;
	}

	public void Dispose()
	{
		// Unregisters only when Serve was used and StopServing was not.
		if (mServing)
		{
			RcmmConnector.UnregisterServer();
		}
	}
}
