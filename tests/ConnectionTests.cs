using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Ixvera.IFace.Rcmmi;
using Xunit;

// One server per process: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class ConnectionTests : IDisposable
{
	private readonly FakeRcmm mServer = new FakeRcmm();
	private bool mServing;

	private IRcmm Serve()
	{
		RcmmConnector.RegisterServer(mServer);
		mServing = true;
		return RcmmConnector.Connect();
	}

	public void Dispose()
	{
		if (mServing)
		{
			RcmmConnector.UnregisterServer();
		}
	}

	[Fact]
	public void ClientGetsWhatTheServerComputed()
	{
		IRcmm rcmm = Serve();

		List<SettingItem> items = rcmm.GetSettingsServer("printer").GetSetting(new List<string> { "a", "b" });

		Assert.Equal(new[] { "a=printer:a", "b=printer:b" }, items.ConvertAll(item => item.Key + "=" + item.Value));
	}

	[Fact]
	public void ConnectFailsWhenNoServerListens()
	{
		Assert.ThrowsAny<SocketException>(() => RcmmConnector.Connect());
	}

	[Fact]
	public void CallAfterUnregisterServerFailsWithLostConnection()
	{
		IRcmm rcmm = Serve();
		RcmmConnector.UnregisterServer();
		mServing = false;

		Exception error = Assert.ThrowsAny<Exception>(() => rcmm.GetSettingsServer("printer"));
		Assert.StartsWith("The connection was lost unexpectedly during method call", error.Message);
	}
}
