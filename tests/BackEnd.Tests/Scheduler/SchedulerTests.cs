/*
 * Tests three things in the scheduler: reading switches through Arguments, choosing a run mode,
 * and the schedule calculation. The run mode test calls ProgramModel's private InitializeRunModes
 * by reflection and takes the first RunMode whose CanHandleArguments accepts the arguments, so the
 * order of the list decides when several would accept. The scheduling tests give
 * SchedulingCalculator a fixed clock built by At and a tolerance, then check RunNow and NextRun.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommandLine.Utility;
using Syrilix.Data.Synchronization.Scheduler;
using Xunit;

namespace BackEnd.Tests.Scheduler
{
    public class ArgumentsTests
    {
        /// <summary>
        /// The switch is found under -, --, = and /: forms, with any case and surrounding quotes
        /// removed. With no value it reads "true", a repeated switch keeps its first value, and a
        /// plain word is no switch, so that case gives null.
        /// </summary>
        [Theory]
        [InlineData(new[] { "-execute", "Orders" }, "Orders")]
        [InlineData(new[] { "--execute=Orders" }, "Orders")]
        [InlineData(new[] { "/EXECUTE:'Orders'" }, "Orders")]
        [InlineData(new[] { "-execute" }, "true")]
        [InlineData(new[] { "-execute", "-console" }, "true")]
        [InlineData(new[] { "-execute=First", "-execute=Second" }, "First")]
        [InlineData(new[] { "Orders", "-console" }, null)]
        public void ReadsTheValueOfASwitch(string[] args, string expected)
        {
            Assert.Equal(expected, new Arguments(args)["execute"]);
        }
    }

    public class RunModeChoiceTests
    {
        /// <summary>
        /// InitializeRunModes must run before _runModes is read, and First throws if no mode
        /// accepts the arguments.
        /// </summary>
        private static string ChosenRunMode(string[] args)
        {
            var model = new ProgramModel();
            typeof(ProgramModel).GetMethod("InitializeRunModes", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(model, null);
            var runModes = (IEnumerable<RunMode>)typeof(ProgramModel).GetField("_runModes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(model);
            return runModes.First(x => x.CanHandleArguments(args)).GetType().Name;
        }

        /// <summary>
        /// -SimulateService and -simulateService pick the same mode, so case is ignored for that
        /// switch. An unknown switch, or a word without a dash, falls to InvalidArgumentsRunMode.
        /// </summary>
        [Theory]
        [InlineData(new string[0], "ServiceRunMode")]
        [InlineData(new[] { "-SimulateService" }, "ServiceSimulationRunMode")]
        [InlineData(new[] { "-interactive" }, "InteractiveRunMode")]
        [InlineData(new[] { "-console", "-askForNewRun" }, "ExecuteScheduledConnectionsRunMode")]
        [InlineData(new[] { "-execute", "Orders" }, "ExecuteSpecificConnectionRunMode")]
        [InlineData(new[] { "-console", "-simulateService" }, "ServiceSimulationRunMode")]
        [InlineData(new[] { "-launchDebugger" }, "InvalidArgumentsRunMode")]
        [InlineData(new[] { "console" }, "InvalidArgumentsRunMode")]
        public void TheFirstModeAcceptingTheArgumentsIsChosen(string[] args, string expected)
        {
            Assert.Equal(expected, ChosenRunMode(args));
        }
    }

    public class SchedulingCalculatorTests
    {
        /// <summary>
        /// At places every time of day on this start's date, so the tests depend only on times.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 3, 1, 8, 0, 0);

        // Start 08:00, interval 60 minutes, tolerance 5 minutes; times are on 2024-03-01.
        [Theory]
        [InlineData("10:04", null, true, null)]
        [InlineData("10:05", null, true, null)]
        [InlineData("10:07", null, false, "11:00")]
        [InlineData("10:04", "10:01", false, "11:00")]
        [InlineData("10:04", "09:30", true, null)]
        [InlineData("07:00", null, false, "08:00")]
        [InlineData("08:00", null, true, null)]
        public void RunsOnlyWithinTheToleranceOfAnIntervalNotYetRun(string now, string lastRun, bool runNow, string nextRun)
        {
            // At 10:04 the 10:00 run is 4 minutes late and runs, and at 10:05 the limit still
            // counts. At 10:07 it is 7 minutes late, so the next run is 11:00. A last run at 10:01
            // already covers the 10:00 interval, while one at 09:30 does not. At 07:00 the next
            // run is the 08:00 start itself.
            var calculator = new SchedulingCalculator(() => At(now), TimeSpan.FromMinutes(5));

            var state = calculator.GetScheduleState(Start, TimeSpan.FromMinutes(60), lastRun == null ? (DateTime?)null : At(lastRun));

            Assert.Equal(runNow, state.RunNow);
            if (nextRun != null)
            {
                Assert.Equal(At(nextRun), state.NextRun);
            }
        }

        [Fact]
        public void AMissingStartAlignsTheIntervalsToMidnight()
        {
            // With no start, 30-minute intervals count from midnight; at 10:20 the 10:00 interval
            // is 20 minutes past, beyond the 1-minute tolerance, so the next run is 10:30.
            var calculator = new SchedulingCalculator(() => At("10:20"), TimeSpan.FromMinutes(1));

            var state = calculator.GetScheduleState(null, TimeSpan.FromMinutes(30), null);

            Assert.False(state.RunNow);
            Assert.Equal(At("10:30"), state.NextRun);
        }

        [Fact]
        public void ScheduleStatesTellNowFromLater()
        {
            Assert.True(ScheduleState.ScheduledForNow.RunNow);
            var later = ScheduleState.ScheduledForLater(At("11:00"));
            Assert.False(later.RunNow);
            Assert.Equal(At("11:00"), later.NextRun);
        }

        private static DateTime At(string time)
        {
            // TimeSpan.Parse reads "10:04" as hours and minutes, which are added to midnight of
            // Start's date.
            return Start.Date + TimeSpan.Parse(time);
        }
    }
}
