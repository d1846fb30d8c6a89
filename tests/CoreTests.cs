/*
 * Unit tests for three pieces the start-up depends on, each built directly rather than through the
 * host. The message test has one handler change the subscription list while a send is under way.
 * The state test builds a two-state machine and reads refusals from StandIn.Log. The profile test
 * points STANDIN_DATA at a fresh folder and writes the profile file by hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the start-up rests on: messaging, state changes and the encrypted save files.
/// </summary>
public class CoreTests
{
    [Fact]
    public void MessagesGoOutInSubscriptionOrderAndHandlersMayChangeSubscriptionsWhileSending()
    {
        MessageManager manager = new MessageManager(AbstractMessageConfig<GameMessageConfig>.GetMessages());
        List<string> calls = new List<string>();
        MessageHandler late = data => calls.Add("late");
        MessageHandler second = data => calls.Add("second " + data);
        MessageHandler first = null;
        first = data =>
        {
            calls.Add("first " + data);
            manager.Unsubscribe(GameMessageConfig.MENU_ENTER, first);
            manager.Subscribe(GameMessageConfig.MENU_ENTER, late);
        };
        manager.Subscribe(GameMessageConfig.MENU_ENTER, first);
        manager.Subscribe(GameMessageConfig.MENU_ENTER, second);

        manager.Send(GameMessageConfig.MENU_ENTER, 1);
        manager.Send(GameMessageConfig.MENU_ENTER, 2);

        // Trace: send 1 calls first, which removes itself and adds late, yet second still gets 1
        // and late does not, so the changes apply from the next send; send 2 then calls second and
        // late.
        Assert.Equal(new[] { "first 1", "second 1", "second 2", "late" }, calls);
        Assert.Throws<Exception>(() => manager.Send("no_such_message", null));
    }

    [Fact]
    public void StateChangesFollowOnlyTheListedTransitions()
    {
        StandIn.Reset();
        List<string> calls = new List<string>();
        StateMachine<int> machine = new StateMachine<int>(new[]
        {
            new StateData<int>(0, null, () => calls.Add("exit 0"), new[] { 1 }, true),
            new StateData<int>(1, () => calls.Add("enter 1"), null, new[] { 0 }, true)
        });
        machine.SetInitialState(0);

        // 0 is not in state 0's list of targets {1}, so the change is refused and logged.
        machine.ChangeState(0);
        Assert.Equal(0, machine.currentState);
        Assert.Contains(StandIn.Log, line => line.Contains("refused"));

        machine.ChangeState(1);
        Assert.Equal(1, machine.currentState);
        Assert.Equal(new[] { "exit 0", "enter 1" }, calls);
    }

    [Fact]
    public void APlainTextProfileStillReads()
    {
        StandIn.Reset();
        string folder = Directory.CreateTempSubdirectory("game-test-").FullName;
        Environment.SetEnvironmentVariable("STANDIN_DATA", folder);

        File.WriteAllText(Path.Combine(folder, ResourcesConfigLoader.PLAYER_PROFILE_FILENAME), "{\"playerID\":\"plain\"}");
        Assert.Equal("plain", new ResourcesConfigLoader().GetPlayerProfile().playerID);
    }
}
