/*
 * Wraps the formula symbol table DAL. It reads the items of one group as raw FormulaItemTable
 * entities, converts FormulaItemModel objects to table entities for single or batch saves, and
 * deletes every item of a group. Read and save failures are published as error TrackedMessages on
 * SendMessageEvent and turned into an empty list or false. DeleteByGroupFile has no handler of its
 * own.
 */
using DAL;
using Entity.DbEntities;
using System.Collections.Generic;
using System.Linq;
using System;
using Business.BusinessModel.Model;
using Business.BusinessModel.Extension;
using Infrastucture;
using Infrastucture.EventNames;

namespace Business.BusinessModel.Repository
{
    public class FormulaItemRepository:IDisposable
    {


        public List<FormulaItemTable> GetAllByGroupId(string groupId)
        {
            try
            {
                // Items come back as table entities, not models, in the DAL's index order with the
                // true flag.
                return new FormulaItemTableDAL().GetAllOrderByIndex(groupId, true).ToList();
            }
            catch (Exception e)
            {
                TrackedMessage trackedMessage = new TrackedMessage("获取指定公式符号分组id下公式符号列表时出错！",MessageType.Error,e);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(trackedMessage);
                return new List<FormulaItemTable>();
            }
        }

        

        /// <summary>
        /// Unlike the other methods this has no try/catch, so DAL exceptions reach the caller;
        /// FormulaGroupRepository.Delete calls it inside its own handler, which catches them.
        /// </summary>
        public bool DeleteByGroupFile(string groupId)
        {
            return new FormulaItemTableDAL().DeleteByGroup(groupId);
        }

        public bool SaveToDatabase(FormulaItemModel obj)
        {
            try
            {
                FormulaItemTableDAL formulaItemTableDAL = new FormulaItemTableDAL();
                FormulaItemTable formulaItemTable = obj.ToFormulaItemTable();
                // The DAL result is returned as is; false also comes from the catch below.
                return formulaItemTableDAL.Save(formulaItemTable);
            }
            catch (Exception e)
            {
                TrackedMessage trackedMessage = new TrackedMessage("保存单个公式符号至数据库时出错！", MessageType.Error, e);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(trackedMessage);
                return false;
            }

        }

        public bool SaveToDatabase(List<FormulaItemModel> list)
        {
            try
            {
                FormulaItemTableDAL formulaItemTableDAL = new FormulaItemTableDAL();
                List<FormulaItemTable> formulaItemTables = list.ToFormulaItemTableList();
                return formulaItemTableDAL.Save(formulaItemTables);

            }
            catch (Exception e)
            {
                TrackedMessage trackedMessage = new TrackedMessage("批量保存公式符号至数据库时出错！", MessageType.Error, e);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(trackedMessage);
                return false;
            }
        }

        #region IDisposable 成员

        public void Dispose()
        {
            
        }

        #endregion

    }
}
