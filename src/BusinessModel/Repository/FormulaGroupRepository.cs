/*
 * Wraps the formula symbol group table DAL. Each call creates a fresh DAL, converts between table
 * entities and FormulaGroupModel through extension methods, and catches exceptions. A caught
 * exception is published as an error TrackedMessage on SendMessageEvent and not rethrown. Callers
 * therefore see an empty list, null or false on failure instead of an exception. GetListByIdList
 * builds on GetAll, and Delete removes the group row before removing its items through
 * FormulaItemRepository. No state is kept between calls.
 */
using Business.BusinessModel.Extension;
using Business.BusinessModel.Model;
using DAL;
using Entity.DbEntities;
using Infrastucture;
using Infrastucture.EventNames;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Business.BusinessModel.Repository
{
    public class FormulaGroupRepository:IDisposable
    {
        public List<FormulaGroupModel> GetAll()
        {
            try
            {
                // ToList materialises the DAL result inside the try, so a failure while reading it
                // is caught and reported here too; the true argument is passed on to the DAL's
                // ordering by index.
                return new FormulaGroupTableDAL().GetAllOrderByIndex(true).ToList().ToFormulaGroupList();
            }
            catch (Exception e)
            {
                TrackedMessage trackedMessage = new TrackedMessage("获取所有公式符号分组时出错！", MessageType.Error, e);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(trackedMessage);
                // On failure callers get an empty list rather than null, so they can iterate the
                // result without a check.
                return new List<FormulaGroupModel>();
            }
        }

        public FormulaGroupModel GetModel(string identifier)
        {
            try
            {
                return new FormulaGroupTableDAL().GetModel(identifier).ToFormulaGroup();
            }
            catch (Exception e)
            {
                TrackedMessage trackedMessage = new TrackedMessage("获取指定id公式符号分组时出错！", MessageType.Error, e);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(trackedMessage);
                // Failure is signalled by null, so callers must check before using the model.
                return null;
            }

        }

        /// <summary>
        /// Loads every group once and matches ids in memory. The result follows idlist order, skips
        /// unknown ids and repeats a group whose id appears twice. If GetAll fails, the result is
        /// empty. A null idlist throws, because Any is called outside any try.
        /// </summary>
        public List<FormulaGroupModel> GetListByIdList(List<string> idlist)
        {
            var tempFormulaGroupModels = GetAll();
            List<FormulaGroupModel> formulaGroupModels = new List<FormulaGroupModel>();
            if (idlist.Any())
            {
                idlist.ForEach(id => {
                    FormulaGroupModel formulaGroupModel = tempFormulaGroupModels.FirstOrDefault(p => p.Identifier == id);
                    if (formulaGroupModel != null)
                    {
                        formulaGroupModels.Add(formulaGroupModel);
                    }
                });
            }
            return formulaGroupModels;
        }

        public bool SaveToDatabase(FormulaGroupModel obj)
        {
            try
            {
                FormulaGroupTableDAL formulaGroupTableDAL = new FormulaGroupTableDAL();
                FormulaGroupTable formulaGroupTable = obj.ToFormulaGroupTable();
                // Returns whatever the DAL's Save reports; false also comes from the catch below
                // when conversion or saving throws.
                return formulaGroupTableDAL.Save(formulaGroupTable);
            }
            catch (Exception e)
            {
                TrackedMessage trackedMessage = new TrackedMessage("保存单个公式符号分组至数据库时出错", MessageType.Error, e);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(trackedMessage);
                return false;
            }
        }

        public bool SaveToDatabase(List<FormulaGroupModel> list)
        {
            try
            {
                FormulaGroupTableDAL formulaGroupTableDAL = new FormulaGroupTableDAL();
                List<FormulaGroupTable> formulaGroupTables = list.ToFormulaGroupTableList();
                // The whole list is converted first, so a conversion failure saves nothing and
                // returns false.
                return formulaGroupTableDAL.Save(formulaGroupTables);
            }
            catch (Exception e)
            {
                TrackedMessage trackedMessage = new TrackedMessage("批量保存公式符号分组至数据库时出错！", MessageType.Error, e);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(trackedMessage);
                return false;
            }
        }

        public void Delete(FormulaGroupModel formulaGroupModel)
        {
            try
            {
                FormulaGroupTableDAL formulaGroupTableDAL = new FormulaGroupTableDAL();
                // The group row is deleted before its items. If this call throws, the items are
                // left as they are; if the item delete throws afterwards, the group is already
                // gone. Either way the error is only published, since the method returns nothing.
                formulaGroupTableDAL.Delete(formulaGroupModel.Identifier);
                FormulaItemRepository formulaItemRepository = new FormulaItemRepository();
                formulaItemRepository.DeleteByGroupFile(formulaGroupModel.Identifier);
            }
            catch (Exception e)
            {
                TrackedMessage trackedMessage = new TrackedMessage("删除公式分组时出错！", MessageType.Error, e);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(trackedMessage);
            }
           
        }

        /// <summary>
        /// Nothing to release, because each method creates and drops its own DAL instance.
        /// </summary>
        public void Dispose()
        {
           
        }
    }
}
