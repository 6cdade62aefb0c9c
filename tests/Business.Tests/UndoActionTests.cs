/*
 * Tests for the undo actions. Each action is built with its target, or with delegates, and is
 * checked as Execute and UnExecute run in turn, along with how SetPropertyAction merges a later
 * change to the same property.
 */
using System.Collections.Generic;
using Business.BusinessModel;
using Business.BusinessModel.Undo.Actions;
using Xunit;

namespace Business.Tests
{
    public class UndoActionTests
    {
        [Fact]
        public void AddItemActionAddsAndRemoves()
        {
            var node = new NodeModel();
            var child = new NodeModel();
            // The add and remove delegates are supplied from outside, so the action only calls
            // them with the stored item.
            var action = new AddItemAction<NodeModel>(node.SubNodeModels.Add, n => node.SubNodeModels.Remove(n), child);
            action.Execute();
            Assert.Same(child, Assert.Single(node.SubNodeModels));
            action.UnExecute();
            Assert.Empty(node.SubNodeModels);
        }

        [Fact]
        public void CallMethodActionCallsEitherDelegate()
        {
            var calls = new List<string>();
            var action = new CallMethodAction(() => calls.Add("do"), () => calls.Add("undo"));
            action.Execute();
            action.UnExecute();
            Assert.Equal(new[] { "do", "undo" }, calls);

            // Null delegates are allowed: Execute and UnExecute are expected to do nothing and not
            // throw.
            var oneWay = new CallMethodAction(null, null);
            oneWay.Execute();
            oneWay.UnExecute();
        }

        [Fact]
        public void SetPropertyActionSetsRestoresAndMerges()
        {
            var node = new NodeModel { NodeString = "first" };
            // The old value "first" is captured before Execute, so UnExecute can restore it.
            var action = new SetPropertyAction(node, "NodeString", "second");
            action.Execute();
            Assert.Equal("second", node.NodeString);
            action.UnExecute();
            Assert.Equal("first", node.NodeString);

            action.Execute();
            // A merge needs the same object and the same property, and it applies the new value at
            // once, while a later UnExecute still goes back to "first".
            Assert.True(action.TryToMerge(new SetPropertyAction(node, "NodeString", "third")));
            Assert.Equal("third", node.NodeString);
            Assert.False(action.TryToMerge(new SetPropertyAction(node, "FontName", "Arial")));
            Assert.False(action.TryToMerge(new SetPropertyAction(new NodeModel(), "NodeString", "other")));
            action.UnExecute();
            Assert.Equal("first", node.NodeString);
        }
    }
}
