/*
 * Checks the plan editor logic that runs without WPF views. It covers the item collection's
 * numbering, loop-body and sibling flags and single selection, the tool box's three category
 * groups, and the static dependency registry. Plan wraps Step objects, which differ only in their
 * loop-marker flags, into item view models in list order. Each test then reads what the collection
 * exposes after adds and removals. The registry is static, so its registrations stay in place for
 * later tests in the same process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AcquisitionPlanLib;
using AcquisitionPlanUI.Utilities;
using AcquisitionPlanUI.ViewModels;
using Xunit;

namespace Program.Tests
{
    // The editor's views, its plan view model (a floating picker with a WPF Thickness) and the
    // plate and read-area view models (WPF cursors and images) do not run under Mono: these tests
    // cover the plan item list, the tool box and the dependency registry beneath them.
    public class AcquisitionPlanUITests
    {
        /// <summary>
        /// A plan step whose only varying data are the two loop-marker flags set in the
        /// constructor; every other member returns null or "Plate", or does nothing.
        /// </summary>
        private sealed class Step : IAcquisitionPlanStep
        {
            public Step(bool isIterationStart = false, bool isIterationEnd = false)
            {
                IsIterationStart = isIterationStart;
                IsIterationEnd = isIterationEnd;
            }

            public IAcquisitionPlanElement ButtonElement { get { return null; } }
            public IEnumerable<IAcquisitionPlanStep> ChildSteps { get { return null; } }
            public string Category { get { return "Plate"; } }
            public IStepSettings GetSettings() { return null; }
            public List<IAcquisitionPlanStepProperty> Properties { get { return null; } }
            public void AddProperies(List<IAcquisitionPlanStepProperty> properties) { }
            public bool IsIterationStart { get; private set; }
            public bool IsIterationEnd { get; private set; }
        }

        private static AcquisitionPlanItemCollection Plan(params Step[] steps)
        {
            var plan = new AcquisitionPlanItemCollection();
            foreach (var step in steps)
            {
                // Items are added one at a time in the given order, which is the order the
                // numbering and loop flags are asserted in.
                plan.Add(new AcquisitionPlanItemViewModel(step, 40, 40));
            }
            return plan;
        }

        [Fact]
        public void PlanItemsAreNumberedAndMarkedAsLoopBodyInListOrder()
        {
            // start, A, start, B, end, end: only the outermost loop markers are not body.
            var plan = Plan(new Step(isIterationStart: true), new Step(), new Step(isIterationStart: true), new Step(), new Step(isIterationEnd: true), new Step(isIterationEnd: true));

            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, plan.Select(item => item.ItemNumber));
            // Read left to right, the outer start and end lie outside any loop, and everything
            // between them counts as body, the inner markers included.
            Assert.Equal(new[] { false, true, true, true, true, false }, plan.Select(item => item.BehaviorVm.IsIterationBody));
            Assert.Equal(new[] { true, false, false, false, false, false }, plan.Select(item => item.BehaviorVm.IsFirstSiblingInList));
            Assert.Equal(new[] { false, false, false, false, false, true }, plan.Select(item => item.BehaviorVm.IsLastSiblingInList));

            // The last item goes first so that index 0 still names the outer start; removing index
            // 0 first would shift the outer end from 5 to 4.
            plan.RemoveAt(5);
            plan.RemoveAt(0);

            // Numbers follow the new positions, so the four remaining items read 1 to 4 rather
            // than keeping 2 to 5.
            Assert.Equal(new[] { 1, 2, 3, 4 }, plan.Select(item => item.ItemNumber));
            // The inner loop is now the outermost one, so its markers become decoration.
            Assert.Equal(new[] { false, false, true, false }, plan.Select(item => item.BehaviorVm.IsIterationBody));
            Assert.True(plan[0].BehaviorVm.IsFirstSiblingInList);
            Assert.True(plan[3].BehaviorVm.IsLastSiblingInList);
        }

        [Fact]
        public void SelectingAPlanItemDeselectsTheOthersUnlessSeveralMayBeSelected()
        {
            var plan = Plan(new Step(), new Step(), new Step());
            plan[0].IsSelected = true;
            plan[2].IsSelected = true;

            // Single selection holds by default, so selecting item 2 clears item 0.
            Assert.Equal(new[] { false, false, true }, plan.Select(item => item.IsSelected));

            var removed = plan[2];
            plan.RemoveAt(2);
            // Clearing it first makes the assignment below a change from false to true rather than
            // a repeat of its value.
            removed.IsSelected = false;
            plan[1].IsSelected = true;
            removed.IsSelected = true;
            // A removed item no longer takes part in the single selection.
            Assert.Equal(new[] { false, true }, plan.Select(item => item.IsSelected));

            plan.EnforceOneSelection = false;
            plan[0].IsSelected = true;
            Assert.Equal(new[] { true, true }, plan.Select(item => item.IsSelected));
        }

        [Fact]
        public void TheToolBoxShowsTheFirstThreeCategoriesAndPadsMissingOnes()
        {
            var items = new ToolBoxItems();
            items.AddCategory("Read", "Reading", "");
            items.AddCategory("Plate", "Plate handling", "");

            var toolBox = new ToolBoxViewModel(items);

            // Categories fill the groups in the order they were added, and the missing third group
            // gets an empty header.
            Assert.Equal(new[] { "Reading", "Plate handling", "" }, new[] { toolBox.FirstGroup, toolBox.SecondGroup, toolBox.ThirdGroup }.Select(group => group.GroupHeader));
            Assert.Empty(toolBox.ThirdGroup.ToolBoxItems);

            items.AddCategory("Iterate", "Loops", "");
            items.AddCategory("Extra", "Ignored", "");
            // A new view model over the same items, now holding four categories; only the first
            // three get groups, so "Extra" is not shown.
            toolBox = new ToolBoxViewModel(items);

            Assert.Equal("Loops", toolBox.ThirdGroup.GroupHeader);
        }

        private interface IRegistered
        {
        }

        private sealed class Registered : IRegistered
        {
        }

        /// <summary>
        /// This interface is private to this class, so no other test can register it, and the
        /// lookup fails even though the registry is shared.
        /// </summary>
        private interface INeverRegistered
        {
        }

        [Fact]
        public void DependenciesKeepTheirFirstRegistrationAndAMissingOneIsReported()
        {
            var first = new Registered();
            DependencyManager.SetDependency<IRegistered>(first);
            // A second registration for the same interface is ignored, and the first instance
            // stays.
            DependencyManager.SetDependency<IRegistered>(new Registered());

            Assert.Same(first, DependencyManager.GetDependency<IRegistered>());
            var error = Assert.Throws<InvalidOperationException>(() => DependencyManager.GetDependency<INeverRegistered>());
            Assert.Contains(typeof(INeverRegistered).FullName, error.Message);
        }
    }
}
