/*
 * Copies formula groups and symbols field by field between business models and database rows.
 * GroupType is stored as its int value and Index as sortIndex; the list methods convert each
 * element and keep the order.
 */
using System.Collections.Generic;
using System.Linq;
using Business.BusinessModel.Model;
using Business.Enum;
using Entity.DbEntities;

namespace Business.BusinessModel.Extension
{
    /// <summary>
    /// Converts formula groups and symbols between models and table rows.
    /// </summary>
    public static class FormulaExtension
    {
        /// <summary>
        /// null stays null.
        /// </summary>
        public static FormulaGroupModel ToFormulaGroup(this FormulaGroupTable table)
        {
            // A null row gives a null model, so a list with null rows converts to a list with null
            // entries.
            if (table == null)
            {
                return null;
            }
            // Casting the stored int accepts any number, including one with no FormulaGroupType
            // member.
            return new FormulaGroupModel
            {
                Identifier = table.identifier,
                Name = table.name,
                GroupType = (FormulaGroupType)table.groupType,
                Index = table.sortIndex
            };
        }

        /// <summary>
        /// A null list throws from Select.
        /// </summary>
        public static List<FormulaGroupModel> ToFormulaGroupList(this List<FormulaGroupTable> tables)
        {
            return tables.Select(ToFormulaGroup).ToList();
        }

        public static FormulaGroupTable ToFormulaGroupTable(this FormulaGroupModel model)
        {
            return new FormulaGroupTable
            {
                identifier = model.Identifier,
                name = model.Name,
                groupType = (int)model.GroupType,
                sortIndex = model.Index
            };
        }

        public static List<FormulaGroupTable> ToFormulaGroupTableList(this List<FormulaGroupModel> models)
        {
            return models.Select(ToFormulaGroupTable).ToList();
        }

        /// <summary>
        /// GroupIdentifier is stored as groupId, which ties the symbol row to its group.
        /// </summary>
        public static FormulaItemTable ToFormulaItemTable(this FormulaItemModel model)
        {
            return new FormulaItemTable
            {
                identifier = model.Identifier,
                groupId = model.GroupIdentifier,
                latex = model.Latex,
                sortIndex = model.Index
            };
        }

        public static List<FormulaItemTable> ToFormulaItemTableList(this List<FormulaItemModel> models)
        {
            return models.Select(ToFormulaItemTable).ToList();
        }
    }
}
