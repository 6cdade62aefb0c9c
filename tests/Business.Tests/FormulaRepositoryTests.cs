/*
 * Tests the formula group and symbol repositories against the database. Models are saved singly
 * and in lists, read back in index order, looked up by identifier and deleted; deleting a group
 * also removes its symbols. A failed save returns false and publishes one error message instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Business.BusinessModel.Model;
using Business.BusinessModel.Repository;
using Business.Enum;
using Infrastucture.EventNames;
using Xunit;

namespace Business.Tests
{
    public class FormulaRepositoryTests
    {
        private static FormulaGroupModel Group(int index)
        {
            return new FormulaGroupModel { Identifier = Guid.NewGuid().ToString(), Name = "group " + index, GroupType = FormulaGroupType.Custom, Index = index };
        }

        private static FormulaItemModel Item(string groupId, int index)
        {
            return new FormulaItemModel { Identifier = Guid.NewGuid().ToString(), GroupIdentifier = groupId, Latex = @"\alpha^" + index, Index = index };
        }

        [Fact]
        public void GroupsAreSavedReadAndDeleted()
        {
            var repository = new FormulaGroupRepository();
            var second = Group(2);
            var first = Group(1);
            var third = Group(3);
            var messages = Messages.Listen();
            // Groups are saved out of index order, so that the read shows GetAll sorting by Index.
            Assert.True(repository.SaveToDatabase(second));
            Assert.True(repository.SaveToDatabase(new List<FormulaGroupModel> { third, first }));
            new FormulaItemRepository().SaveToDatabase(Item(first.Identifier, 0));

            var ids = new[] { first.Identifier, second.Identifier, third.Identifier };
            // The table may hold rows from other tests, so the results are filtered to these
            // identifiers.
            var all = repository.GetAll().Where(p => ids.Contains(p.Identifier)).ToList();
            Assert.Equal(ids, all.Select(p => p.Identifier));
            var read = repository.GetModel(second.Identifier);
            Assert.Equal(new object[] { second.Name, second.GroupType, second.Index }, new object[] { read.Name, read.GroupType, read.Index });
            Assert.Null(repository.GetModel("unknown"));
            // Unknown identifiers are skipped, and the result keeps the order of the requested
            // list, with third before first.
            var listed = repository.GetListByIdList(new List<string> { third.Identifier, "unknown", first.Identifier });
            Assert.Equal(new[] { third.Identifier, first.Identifier }, listed.Select(p => p.Identifier));

            // Deleting the group also clears the symbol saved under it above.
            repository.Delete(first);
            Assert.Null(repository.GetModel(first.Identifier));
            Assert.Empty(new FormulaItemRepository().GetAllByGroupId(first.Identifier));
            Assert.Empty(messages);
        }

        [Fact]
        public void SymbolsAreSavedByGroup()
        {
            var repository = new FormulaItemRepository();
            var groupId = Guid.NewGuid().ToString();
            var second = Item(groupId, 2);
            var first = Item(groupId, 1);
            Assert.True(repository.SaveToDatabase(second));
            // The symbol saved under another group must not show up in this group's list.
            Assert.True(repository.SaveToDatabase(new List<FormulaItemModel> { first, Item(Guid.NewGuid().ToString(), 0) }));

            var items = repository.GetAllByGroupId(groupId);
            // GetAllByGroupId yields table rows with lowercase column properties, sorted by index.
            Assert.Equal(new[] { first.Identifier, second.Identifier }, items.Select(p => p.identifier));
            Assert.Equal(new[] { first.Latex, second.Latex }, items.Select(p => p.latex));
            Assert.All(items, p => Assert.Equal(groupId, p.groupId));

            Assert.True(repository.DeleteByGroupFile(groupId));
            Assert.Empty(repository.GetAllByGroupId(groupId));
        }

        [Fact]
        public void FailedSaveGivesFalseAndAnErrorMessage()
        {
            var messages = Messages.Listen();
            // Saving a null group fails inside the repository, and the error is caught, published
            // and turned into false.
            Assert.False(new FormulaGroupRepository().SaveToDatabase((FormulaGroupModel)null));
            Assert.Equal(MessageType.Error, Assert.Single(messages).Type);

            messages = Messages.Listen();
            // A symbol with every field left at its default also fails, and is reported the same
            // way.
            Assert.False(new FormulaItemRepository().SaveToDatabase(new List<FormulaItemModel> { new FormulaItemModel() }));
            Assert.Equal(MessageType.Error, Assert.Single(messages).Type);
        }
    }
}
