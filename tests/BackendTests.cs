/*
 * Sends team players through BackendRequests.SendTeamPlayers against a reply file swapped in with
 * GameRun.Data. Each test then settles the engine and reads both the request GameServer received
 * and what the callback was handed.
 */
using System.Collections.Generic;
using GameSparks;
using UnityEngine;
using Xunit;

/// <summary>BackendRequests over the stand-in server.</summary>
public class BackendTests
{
    [Fact]
    public void GenericRequestSendsBoolsAsNumbersNullsAsZeroAndDictionariesAsObjects()
    {
        GameRun.Start(GameRun.Data(("events/changeteamplayers.json", "{\"scriptData\":{\"saved\":true}}")));
        object reply = null;
        var players = new Dictionary<string, object> { { "p1", new Dictionary<string, object> { { "slot", 3 } } } };
        BackendRequests.SendTeamPlayers(players, null, new Dictionary<string, object>(), true, (ok, data) => reply = data);
        Engine.Settle();

        Dictionary<string, object> sent = GameRun.Sent("changeteamplayers")[0].Attributes;
        // Attributes come back as longs: the true reduced flag arrives as 1L, the null formation
        // as 0L, and the int slot 3 inside the nested players dictionary as 3L, with the nesting
        // kept.
        Assert.Equal(1L, sent["reduced"]);
        Assert.Equal(0L, sent["formation"]);
        Assert.Equal(3L, ((Dictionary<string, object>)((Dictionary<string, object>)sent["players"])["p1"])["slot"]);
        // On success the callback gets the contents of the reply's scriptData, so saved is read at
        // the top level.
        Assert.Equal(true, ((Dictionary<string, object>)reply)["saved"]);
    }

    [Fact]
    public void AnErrorReplyHandsOnTheWholeReply()
    {
        GameRun.Start(GameRun.Data(("events/changeteamplayers.json", "{\"error\":{\"code\":\"ERR010\"}}")));
        bool success = true;
        object reply = null;
        BackendRequests.SendTeamPlayers(new Dictionary<string, object>(), "4-4-2", null, false, (ok, data) => { success = ok; reply = data; });
        Engine.Settle();

        Assert.False(success);
        // On an error reply the callback gets false and the whole reply, so the code sits under
        // its error key; a false reduced goes out as 0L.
        Assert.Equal("ERR010", ((Dictionary<string, object>)((Dictionary<string, object>)reply)["error"])["code"]);
        Assert.Equal(0L, GameRun.Sent("changeteamplayers")[0].Attributes["reduced"]);
    }
}
