using Autodesk.Revit.Exceptions;
using Sollanix.ModBIM.CivilModel.AppAddin.Listener;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Tests
{
    public class ListenerTests
    {
        [Fact]
        public void Listener_PicksForItsStepWheneverRevitIsIdle_UntilItHasStepped()
        {
            var s = new StandIn();
            var listener = new AxisListener(s.UiApp, StepEnum.ShowForm);

            // Nothing is picked: the pick of each step ends as Revit ends one the user escapes.
            Assert.Equal(StepEnum.PickLine, listener.Step);
            Assert.Throws<OperationCanceledException>(() => s.UiApp.RaiseIdling());
            // A right click moves on a step.
            listener.Step += 1;
            Assert.Equal(StepEnum.PickLabel, listener.Step);
            Assert.Throws<OperationCanceledException>(() => s.UiApp.RaiseIdling());
            listener.Step = StepEnum.EndStep;
            s.UiApp.RaiseIdling();
        }
    }
}
