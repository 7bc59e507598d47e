using System.Collections.Generic;
using System.Linq;
using Ixvera.IFace.Rcmmi;

// The tests' own settings service: what a server program registers with RcmmConnector.
class FakeRcmm : IRcmm
{
	private readonly Dictionary<string, FakeSettings> mSettings = new Dictionary<string, FakeSettings>();

	public bool NullSubKeys;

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
		return null;
	}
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
			return new PossibleValues { SubKeys = null };
		}
		return new PossibleValues { SubKeys = new List<string> { key + ".a", key + ".b" }, Values = new List<List<string>> { new List<string> { "1", "2" }, new List<string> { mName } } };
	}
}
