/*
 * Runs either a settings server filled from Key=Value arguments or a client that connects to one,
 * optionally writes settings, prints every value its interfaces return and then disconnects. On
 * the server side, ExampleServer keeps all its state in one dictionary that every getter reads
 * through Text, Flag or Number, and ExampleSession hands out that same server for each settings
 * interface. A client's ExampleChannelClient is called back whenever a write touches
 * Snmp.ChannelsOnLine. Main parses the arguments and exits with 2 on bad usage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixvera.IFace.Rcmmi;

namespace RcmmExample
{
	// A settings server whose state is one dictionary of settings; every getter reads its own key.
	class ExampleServer : IRcmm, ISettings, IWsdPrintSettingsServer, IIppSettingsServer, IUniflowSettingsServer, ISnmpSettingsServer, IInputChannelStatusServer
	{
		/// <summary>
		/// The constructor stores the caller's dictionary without copying it. Every access below
		/// locks on it.
		/// </summary>
		private readonly Dictionary<string, string> mSettings;
		/// <summary>
		/// Filled by GetInputChannelStatusServer and never emptied. Each entry is notified when
		/// SetSetting writes Snmp.ChannelsOnLine.
		/// </summary>
		private readonly List<IInputChannelStatusClient> mChannelClients = new List<IInputChannelStatusClient>();

		public ExampleServer(Dictionary<string, string> settings)
		{
			mSettings = settings;
		}

		/// <summary>
		/// A missing key gives the empty string, so a client reads "" for any text setting that was
		/// never given.
		/// </summary>
		private string Text(string key)
		{
			lock (mSettings)
			{
				return mSettings.TryGetValue(key, out string value) ? value : "";
			}
		}

		/// <summary>
		/// Only text that bool.TryParse accepts as true gives true, such as "true" or "True". "1",
		/// "yes" or a missing key give false.
		/// </summary>
		private bool Flag(string key) { return bool.TryParse(Text(key), out bool value) && value; }
		/// <summary>
		/// Text that is missing or not an integer gives 0, so "12x" reads as 0.
		/// </summary>
		private int Number(string key) { return int.TryParse(Text(key), out int value) ? value : 0; }

		/// <summary>
		/// The name is ignored, so every name shares one set of settings.
		/// </summary>
		public ISettings GetSettingsServer(string name) { return this; }

		public IServerSession RegisterClient(string name)
		{
			Console.WriteLine("Client registered: " + name);
			return new ExampleSession(name, this);
		}

		/// <summary>
		/// Returns one item per requested key, in request order and with duplicates repeated. A
		/// missing key gets "".
		/// </summary>
		public List<SettingItem> GetSetting(List<string> keys)
		{
			return keys.Select(key => new SettingItem { Key = key, Value = Text(key) }).ToList();
		}

		public void SetSetting(List<SettingItem> items)
		{
			lock (mSettings)
			{
				foreach (SettingItem item in items)
				{
					mSettings[item.Key] = item.Value;
				}
			}
			// Clients are notified only after the mSettings lock is released. The notification
			// takes mChannelClients and then mSettings (through Text), and no code takes them the
			// other way round. The count is read after the write, so writing Snmp.ChannelsOnLine=3
			// sends 3, and writing "abc" sends 0.
			if (items.Any(item => item.Key == "Snmp.ChannelsOnLine"))
			{
				lock (mChannelClients)
				{
					mChannelClients.ForEach(client => client.NumberOfChannelOnLineChanged(GetNumberOfChannelOnLine()));
				}
			}
		}

		/// <summary>
		/// Matches keys by prefix with no separator check, so "Wsd" also matches "WsdX", and ""
		/// matches every key. Each sub-key gets a one-element list with its current value. With
		/// Wsd.XAddress=a and Wsd.Enabled=true, the result is SubKeys [Wsd.Enabled, Wsd.XAddress]
		/// and Values [[true], [a]].
		/// </summary>
		public PossibleValues GetPossibleValues(string key)
		{
			lock (mSettings)
			{
				List<string> subKeys = mSettings.Keys.Where(subKey => subKey.StartsWith(key)).OrderBy(subKey => subKey).ToList();
				return new PossibleValues { SubKeys = subKeys, Values = subKeys.Select(subKey => new List<string> { mSettings[subKey] }).ToList() };
			}
		}

		/// <summary>
		/// These are explicit implementations because the WSD, IPP, Uniflow and SNMP interfaces
		/// each declare GetEnabled, and each one reads its own key.
		/// </summary>
		bool IWsdPrintSettingsServer.GetEnabled() { return Flag("Wsd.Enabled"); }
		public int GetMetaDataVersion() { return Number("Wsd.MetaDataVersion"); }
		public string GetEndPointReferenceAddress() { return Text("Wsd.EndPointReferenceAddress"); }
		public string GetXAddress() { return Text("Wsd.XAddress"); }
		public string GetPresentationUrl() { return Text("Wsd.PresentationUrl"); }
		public string GetManufacturerUrl() { return Text("Wsd.ManufacturerUrl"); }
		public string GetDeviceIdCmdSet() { return Text("Wsd.DeviceIdCmdSet"); }
		public int GetWsdInstanceId() { return Number("Wsd.WsdInstanceId"); }

		bool IIppSettingsServer.GetEnabled() { return Flag("Ipp.Enabled"); }

		bool IUniflowSettingsServer.GetEnabled() { return Flag("Uniflow.Enabled"); }
		public string GetServerUrl() { return Text("Uniflow.ServerUrl"); }
		public bool GetAllowSelfsigned() { return Flag("Uniflow.AllowSelfsigned"); }

		/// <summary>
		/// The same client added twice is notified twice. Later GetInputChannelStatusServer calls
		/// wait while a notification holds the list lock.
		/// </summary>
		public IInputChannelStatusServer GetInputChannelStatusServer(IInputChannelStatusClient client)
		{
			lock (mChannelClients)
			{
				mChannelClients.Add(client);
			}
			return this;
		}

		bool ISnmpSettingsServer.GetEnabled() { return Flag("Snmp.Enabled"); }
		public bool GetJobMibEnabled() { return Flag("Snmp.JobMibEnabled"); }
		public int GetJobInfoPersistenceTime() { return Number("Snmp.JobInfoPersistenceTime"); }

		/// <summary>
		/// Goes through SetSetting, so the value is stored as text and Number reads it back. For
		/// example, 900 becomes "900" and then 900 again.
		/// </summary>
		public void SetJobInfoPersistenceTime(int jobPersistenceTime)
		{
			SetSetting(new List<SettingItem> { new SettingItem { Key = "Snmp.JobInfoPersistenceTime", Value = jobPersistenceTime.ToString() } });
		}

		/// <summary>
		/// Every key starting with "Alert." becomes one alert. Substring(6) drops those six
		/// characters to form the code, and the value becomes the description. So Alert.10001=Paper
		/// jam gives code 10001 with description Paper jam. The other alert fields keep their
		/// defaults.
		/// </summary>
		public List<AlertErrorInformation> GetSnmpAlertErrorInfoList()
		{
			lock (mSettings)
			{
				return mSettings.Where(setting => setting.Key.StartsWith("Alert.")).Select(setting => new AlertErrorInformation { AlertCode = setting.Key.Substring(6), Description = setting.Value }).ToList();
			}
		}

		public int GetNumberOfChannelOnLine() { return Number("Snmp.ChannelsOnLine"); }
	}

	/// <summary>
	/// One session is made per RegisterClient. The name is kept only for the unregister message.
	/// </summary>
	class ExampleSession : IServerSession
	{
		private readonly string mName;
		private readonly ExampleServer mServer;

		public ExampleSession(string name, ExampleServer server)
		{
			mName = name;
			mServer = server;
		}

		/// <summary>
		/// Only logs. Channel clients added through this session stay in the server's list.
		/// </summary>
		public void UnregisterClient() { Console.WriteLine("Client unregistered: " + mName); }
		public IWsdPrintSettingsServer GetWsdPrintSettingsServer() { return mServer; }
		public IIppSettingsServer GetIppSettingsServer() { return mServer; }
		public IUniflowSettingsServer GetUniflowSettingsServer() { return mServer; }
		public ISnmpSettingsServer GetSnmpSettingsServer() { return mServer; }
	}

	class ExampleChannelClient : IInputChannelStatusClient
	{
		public void NumberOfChannelOnLineChanged(int nbOnLine)
		{
			Console.WriteLine("Channels on line changed: " + nbOnLine);
		}
	}

	static class Program
	{
		const string Usage = "usage: RcmmExample server [--remote] [Key=Value ...]\n       RcmmExample client [HOST] [Key=Value ...]";

		/// <summary>
		/// Examples: "server --remote a=1" serves remotely with settings from index 2. "client host
		/// a=1" connects to host. "client a=1" connects locally, because a second argument
		/// containing '=' is taken as the first setting.
		/// </summary>
		static int Main(string[] args)
		{
			bool server = args.Length > 0 && args[0] == "server";
			bool remote = server && args.Length > 1 && args[1] == "--remote";
			string host = !server && args.Length > 1 && !args[1].Contains('=') ? args[1] : null;
			string[] settings = args.Skip(remote || host != null ? 2 : 1).ToArray();
			// Usage fails when the first argument is neither server nor client, or when any
			// setting lacks '='.
			if (!server && (args.Length == 0 || args[0] != "client") || settings.Any(setting => !setting.Contains('=')))
			{
				Console.Error.WriteLine(Usage);
				return 2;
			}
			List<SettingItem> items = settings.Select(setting => setting.Split('=', 2)).Select(pair => new SettingItem { Key = pair[0], Value = pair[1] }).ToList();
			if (server)
			{
				// Grouping first avoids ToDictionary throwing on a repeated key. The last
				// occurrence wins, so a=1 a=2 stores 2.
				Serve(items.GroupBy(item => item.Key).ToDictionary(group => group.Key, group => group.Last().Value), remote);
			}
			else
			{
				RunClient(host, items);
			}
			return 0;
		}

		static void Serve(Dictionary<string, string> settings, bool remote)
		{
			ManualResetEvent stop = new ManualResetEvent(false);
			// Cancelling the event keeps Ctrl+C from ending the process, so UnregisterServer still
			// runs after WaitOne returns.
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			RcmmConnector.RegisterServer(new ExampleServer(settings), remote);
			Console.WriteLine("Serving RCMM settings; Ctrl+C stops.");
			stop.WaitOne();
			RcmmConnector.UnregisterServer();
		}

		static void RunClient(string host, List<SettingItem> items)
		{
			IRcmm rcmm = host == null ? RcmmConnector.Connect() : RcmmConnector.Connect(host);
			IServerSession session = rcmm.RegisterClient("RcmmExample client");
			ISnmpSettingsServer snmp = session.GetSnmpSettingsServer();
			ExampleChannelClient channelClient = new ExampleChannelClient();
			// The channel client is registered before the settings are written. That way, a write
			// to Snmp.ChannelsOnLine on an ExampleServer is reported back through the callback.
			IInputChannelStatusServer channels = snmp.GetInputChannelStatusServer(channelClient);
			// The name is ignored by ExampleServer.
			ISettings settings = rcmm.GetSettingsServer("RcmmExample");
			// Writing happens before the reads, so the printed values already include the
			// arguments.
			if (items.Count > 0)
			{
				settings.SetSetting(items);
			}

			IWsdPrintSettingsServer wsd = session.GetWsdPrintSettingsServer();
			Console.WriteLine("Wsd.Enabled = " + wsd.GetEnabled());
			Console.WriteLine("Wsd.MetaDataVersion = " + wsd.GetMetaDataVersion());
			Console.WriteLine("Wsd.EndPointReferenceAddress = " + wsd.GetEndPointReferenceAddress());
			Console.WriteLine("Wsd.XAddress = " + wsd.GetXAddress());
			Console.WriteLine("Wsd.PresentationUrl = " + wsd.GetPresentationUrl());
			Console.WriteLine("Wsd.ManufacturerUrl = " + wsd.GetManufacturerUrl());
			Console.WriteLine("Wsd.DeviceIdCmdSet = " + wsd.GetDeviceIdCmdSet());
			Console.WriteLine("Wsd.WsdInstanceId = " + wsd.GetWsdInstanceId());
			Console.WriteLine("Ipp.Enabled = " + session.GetIppSettingsServer().GetEnabled());
			IUniflowSettingsServer uniflow = session.GetUniflowSettingsServer();
			Console.WriteLine("Uniflow.Enabled = " + uniflow.GetEnabled());
			Console.WriteLine("Uniflow.ServerUrl = " + uniflow.GetServerUrl());
			Console.WriteLine("Uniflow.AllowSelfsigned = " + uniflow.GetAllowSelfsigned());
			Console.WriteLine("Snmp.Enabled = " + snmp.GetEnabled());
			Console.WriteLine("Snmp.JobMibEnabled = " + snmp.GetJobMibEnabled());
			Console.WriteLine("Snmp.JobInfoPersistenceTime = " + snmp.GetJobInfoPersistenceTime());
			foreach (AlertErrorInformation alert in snmp.GetSnmpAlertErrorInfoList())
			{
				Console.WriteLine(alert);
			}
			Console.WriteLine("Channels on line: " + channels.GetNumberOfChannelOnLine());
			// The loop pairs SubKeys[i] with Values[i] and expects both lists to have the same
			// length, as ExampleServer builds them.
			PossibleValues possible = settings.GetPossibleValues("Wsd");
			for (int i = 0; i < possible.SubKeys.Count; i++)
			{
				Console.WriteLine("Possible values of " + possible.SubKeys[i] + ": " + string.Join(", ", possible.Values[i]));
			}

			session.UnregisterClient();
			RcmmConnector.Disconnect(rcmm);
			// Keeps channelClient reachable up to this point, so it cannot be collected while the
			// connection that may call it back is still open.
			GC.KeepAlive(channelClient);
		}
	}
}
