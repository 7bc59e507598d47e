/*
 * Tests connecting, reaching the server by host name and using custom brokers. Also tests
 * failures: no server listening, calls after a disconnect or unregister, and a server answer that
 * cannot be sent.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Ixvera.IFace.Rcmmi;
using Xunit;

// One server per process: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class ConnectionTests : ServedTests
{
	/// <summary>
	/// Every lost-connection failure checked here begins with this text, so it is matched with
	/// StartsWith.
	/// </summary>
	private const string LostConnection = "The connection was lost unexpectedly during method call";

	[Fact]
	public void ClientGetsWhatTheServerComputed()
	{
		IRcmm rcmm = Serve();

		List<SettingItem> items = rcmm.GetSettingsServer("printer").GetSetting(new List<string> { "a", "b" });

		Assert.Equal(new[] { "a=printer:a", "b=printer:b" }, items.ConvertAll(item => item.Key + "=" + item.Value));
	}

	[Fact]
	public void RemoteServerIsReachedByThisMachinesHostName()
	{
		// Registered directly rather than through Serve, so Dispose would not unregister it. The
		// finally block does that instead.
		RcmmConnector.RegisterServer(mServer, true);
		try
		{
			IRcmm rcmm = RcmmConnector.Connect(Dns.GetHostName());

			Assert.Equal("printer:a", rcmm.GetSettingsServer("printer").GetSetting(new List<string> { "a" })[0].Value);
		}
		finally
		{
			RcmmConnector.UnregisterServer();
		}
	}

	[Fact]
	public void BrokersMakeTheStubsAndProxiesOfBothEnds()
	{
		CountingBrokers serverBrokers = new CountingBrokers();
		CountingBrokers clientBrokers = new CountingBrokers();
		RcmmConnector.RegisterServerUsingBrokers(mServer, serverBrokers);
		try
		{
			IRcmm rcmm = RcmmConnector.ConnectUsingBrokers(clientBrokers);

			Assert.Equal("printer:a", rcmm.GetSettingsServer("printer").GetSetting(new List<string> { "a" })[0].Value);
			Assert.Equal(1, ((CountingBroker)serverBrokers.Rcmmi).Made);
			// A single GetSettingsServer call makes exactly one settings stub or proxy on each
			// side.
			Assert.Equal(1, ((CountingBroker)clientBrokers.Rcmmi).Made);
		}
		finally
		{
			RcmmConnector.UnregisterServer();
		}
	}

	[Fact]
	public void ConnectFailsWhenNoServerListens()
	{
		// Serve is not called, so nothing listens on the tests' port.
		Assert.ThrowsAny<SocketException>(() => RcmmConnector.Connect());
	}

	[Fact]
	public void CallAfterDisconnectFailsWithLostConnection()
	{
		IRcmm rcmm = Serve();
		ISettings settings = rcmm.GetSettingsServer("printer");
		RcmmConnector.Disconnect(rcmm);

		Exception error = Assert.ThrowsAny<Exception>(() => settings.GetSetting(new List<string> { "a" }));
		Assert.StartsWith(LostConnection, error.Message);
	}

	[Fact]
	public void CallAfterUnregisterServerFailsWithLostConnection()
	{
		IRcmm rcmm = Serve();
		// StopServing also clears the flag, so Dispose does not unregister a second time.
		StopServing();

		Exception error = Assert.ThrowsAny<Exception>(() => rcmm.GetSettingsServer("printer"));
		Assert.StartsWith(LostConnection, error.Message);
	}

	[Fact]
	public void ServerThatCannotMarshalItsAnswerDropsOnlyThatClient()
	{
		IRcmm rcmm = Serve();
		// FakeSettings now answers with SubKeys null, which the server cannot send.
		mServer.NullSubKeys = true;

		Exception error = Assert.ThrowsAny<Exception>(() => rcmm.GetSettingsServer("printer").GetPossibleValues("Wsd"));
		Assert.StartsWith(LostConnection, error.Message);

		mServer.NullSubKeys = false;
		// A fresh connection still works after the flag is reset, so the server kept serving
		// others.
		Assert.Equal(new List<string> { "Wsd.a", "Wsd.b" }, RcmmConnector.Connect().GetSettingsServer("printer").GetPossibleValues("Wsd").SubKeys);
	}
}
