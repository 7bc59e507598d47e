/*
 * Checks that each RCMM call made over a connection returns what FakeRcmm computed on the server
 * side, including calls the server makes back into the client and the release of proxies. Each
 * test starts the fake server through ServedTests.Serve, and the base class's Dispose unregisters
 * it.
 */
using System.Collections.Generic;
using Ixvera.IFace.Rcmmi;
using Ixvera.Proglibs.Ipc2;
using Xunit;

public sealed class CallTests : ServedTests
{
	[Fact]
	public void SetSettingIsWhatGetSettingThenReturns()
	{
		ISettings settings = Serve().GetSettingsServer("printer");

		settings.SetSetting(new List<SettingItem> { new SettingItem { Key = "Wsd.XAddress", Value = "http://x" }, new SettingItem { Key = "Ipp.Enabled", Value = "" } });

		// The result follows request order. The key set to "" comes back empty rather than null,
		// and "other", which was never set, gets FakeSettings' fallback "printer:other".
		List<SettingItem> items = settings.GetSetting(new List<string> { "Ipp.Enabled", "Wsd.XAddress", "other" });
		Assert.Equal(new[] { "Ipp.Enabled=", "Wsd.XAddress=http://x", "other=printer:other" }, items.ConvertAll(item => item.Key + "=" + item.Value));
	}

	[Fact]
	public void PossibleValuesCarryEachSubKeysOwnList()
	{
		ISettings settings = Serve().GetSettingsServer("printer");
		PossibleValues values = settings.GetPossibleValues("Wsd");

		Assert.Equal(new List<string> { "Wsd.a", "Wsd.b" }, values.SubKeys);
		// FakeSettings builds one list per sub-key, and the second list holds the settings' name.
		Assert.Equal(new List<List<string>> { new List<string> { "1", "2" }, new List<string> { "printer" } }, values.Values);
		// A second call yields an equal object that a HashSet finds, so equality and hash code
		// both cover the nested lists.
		Assert.Contains(values, new HashSet<PossibleValues> { settings.GetPossibleValues("Wsd") });
		Assert.Equal("PossibleValues; sub_keys=[Wsd.a, Wsd.b]; values=[[1, 2], [printer]]", values.ToString());
	}

	[Fact]
	public void ServerSeesTheClientRegisterAndUnregister()
	{
		IServerSession session = Serve().RegisterClient("monitor");
		session.UnregisterClient();

		// FakeRcmm records the name on RegisterClient and "unregistered" on UnregisterClient, so
		// this shows both calls reached the server, in order.
		Assert.Equal(new[] { "monitor", "unregistered" }, mServer.Clients);
	}

	[Fact]
	public void WsdPrintSettingsGettersReturnTheServersValues()
	{
		IWsdPrintSettingsServer wsd = Serve().RegisterClient("monitor").GetWsdPrintSettingsServer();

		Assert.True(wsd.GetEnabled());
		Assert.Equal(3, wsd.GetMetaDataVersion());
		Assert.Equal("urn:uuid:7f2c", wsd.GetEndPointReferenceAddress());
		Assert.Equal("http://printer:5357/wsd", wsd.GetXAddress());
		Assert.Equal("http://printer/", wsd.GetPresentationUrl());
		Assert.Equal("http://maker/", wsd.GetManufacturerUrl());
		// The fake returns null, and the client sees null rather than "".
		Assert.Null(wsd.GetDeviceIdCmdSet());
		Assert.Equal(42, wsd.GetWsdInstanceId());
	}

	[Fact]
	public void IppSettingsServerSaysWhetherIppIsEnabled()
	{
		Assert.True(Serve().RegisterClient("monitor").GetIppSettingsServer().GetEnabled());
	}

	[Fact]
	public void UniflowSettingsGettersReturnTheServersValues()
	{
		IUniflowSettingsServer uniflow = Serve().RegisterClient("monitor").GetUniflowSettingsServer();

		Assert.False(uniflow.GetEnabled());
		Assert.Equal("https://uniflow:8443", uniflow.GetServerUrl());
		Assert.True(uniflow.GetAllowSelfsigned());
	}

	[Fact]
	public void SnmpSettingsAreReadAndWritten()
	{
		ISnmpSettingsServer snmp = Serve().RegisterClient("monitor").GetSnmpSettingsServer();

		snmp.SetJobInfoPersistenceTime(900);

		Assert.True(snmp.GetEnabled());
		Assert.False(snmp.GetJobMibEnabled());
		Assert.Equal(900, snmp.GetJobInfoPersistenceTime());
		// The alert lists compare by value, including the second alert's null description and
		// default severity.
		Assert.Equal(FakeRcmm.Alerts, snmp.GetSnmpAlertErrorInfoList());
	}

	[Fact]
	public void ServerCallsTheClientsInputChannelObjectBack()
	{
		FakeChannelClient client = new FakeChannelClient();
		ISnmpSettingsServer snmp = Serve().RegisterClient("monitor").GetSnmpSettingsServer();

		IInputChannelStatusServer channels = snmp.GetInputChannelStatusServer(client);
		// The fake called the client with 2 while GetInputChannelStatusServer was still running.
		// Here the server-side copy of the client is called with 5, so [2, 5] shows both calls
		// reached the client's object, in order.
		mServer.ChannelClient.NumberOfChannelOnLineChanged(5);

		Assert.Equal(2, channels.GetNumberOfChannelOnLine());
		Assert.Equal(new[] { 2, 5 }, client.Changes);
	}

	[Fact]
	public void ReleasedProxyMakesTheServerForgetItsStub()
	{
		IRcmm rcmm = Serve();
		ISettings first = rcmm.GetSettingsServer("printer");
		// While the first proxy is held, the same name gives the very same proxy object.
		Assert.Same(first, rcmm.GetSettingsServer("printer"));

		((IProxy)first).ReleaseReferences();

		ISettings again = rcmm.GetSettingsServer("printer");
		// After release, a new stub id shows the server made a fresh stub. The value is still
		// "printer:a" because FakeRcmm keeps one FakeSettings per name.
		Assert.NotEqual(((IProxy)first).StubId, ((IProxy)again).StubId);
		Assert.Equal("printer:a", again.GetSetting(new List<string> { "a" })[0].Value);
	}
}
