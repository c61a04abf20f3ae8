/*
 * Checks the order of lifecycle calls that GameStateMachine makes. Each Recorder appends its id
 * and the call's name to one shared list.
 */
using System.Collections.Generic;
using Brinofen;
using Xunit;

public class StateMachineTests
{
    /// <summary>
    /// Fixed and late updates log nothing, so the list shows only init, enter, leave and update
    /// calls.
    /// </summary>
    class Recorder : State
    {
        readonly int id;
        readonly List<string> log;
        public Recorder(int id, List<string> log) { this.id = id; this.log = log; }
        public void Init() => log.Add("init " + id);
        public int GetCurrentStateId() => id;
        public void ComeEvent(State previous) => log.Add("come " + id);
        public void LeaveEvent(State next) => log.Add("leave " + id);
        public void OnUpdate() => log.Add("update " + id);
        public void OnFixedUpdate() { }
        public void OnLateUpdate() { }
    }

    [Fact]
    public void SwitchLeavesTheOldStateThenInitsAndEntersTheNewOneAndIgnoresUnknownOrCurrentIds()
    {
        var log = new List<string>();
        var machine = new GameStateMachine();
        machine.Register(new Recorder(0, log));
        machine.Register(new Recorder(1, log));

        machine.SwitchState(0);
        machine.SwitchState(1);
        machine.SwitchState(1);
        machine.SwitchState(7);
        machine.OnUpdate();

        // Switching to 0 gives "init 0", "come 0". Switching to 1 gives "leave 0", "init 1", "come
        // 1". Switching to 1 again and to 7 adds nothing, and OnUpdate reaches only state 1.
        Assert.Equal(new[] { "init 0", "come 0", "leave 0", "init 1", "come 1", "update 1" }, log);
        // The ignored switches do not overwrite the previous state, which stays 0.
        Assert.Equal(0, machine.GetPreviousState().GetCurrentStateId());
    }
}
