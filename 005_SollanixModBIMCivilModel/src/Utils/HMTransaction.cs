/*
 * Wraps changes to a Revit document in a Transaction or TransactionGroup, so callers only pass a
 * delegate. Each helper starts the transaction, runs the delegate, commits (or assimilates a
 * group), and rolls back if anything throws. Caught exceptions do not reach the caller. Run
 * signals failure only through a null result, and the Func<bool> overload only through the
 * caller's own false return. Both ProcessSilently overloads also attach a MyFailuresPreprocessor
 * before starting, so that failures raised during commit go to it.
 */
using Autodesk.Revit.DB;
using System;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// 事务类型
    /// 使用
    /// Run(curDoc, "Test", () =>{ XXXXX});
    /// </summary>
    public class HMTransaction
    {
        /// <summary>
        /// 封装事务的执行（Void用）
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="TransName"></param>
        /// <param name="Fun"></param>
        public static void Process(Document curDoc, string TransName, VTFun Fun, bool bAddProgress = false)
        {
            // The using block disposes the transaction once it has been committed or rolled back.
            using (Transaction curTran = new Transaction(curDoc, TransName))
            {
                try
                {
                    curTran.Start();
                    Fun();
                    curTran.Commit();
                }
                catch (Exception e)
                {
                    string msg = e.Message;
                    // RollBack undoes every change Fun made since Start. The message is kept only
                    // in a local, so the caller is not told of the failure.
                    curTran.RollBack();
                }
            }
        }


        /// <summary>
        /// 封装事务的执行（Void用）
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="TransName"></param>
        /// <param name="Fun"></param>
        public static void ProcessGroup(Document curDoc, string TransName, VTFun Fun)
        {
            // A group lets Fun run several transactions of its own. Assimilate merges them into
            // one undo entry named TransName, and RollBack discards all of them.
            using (TransactionGroup curGroup = new TransactionGroup(curDoc, TransName))
            {
                try
                {
                    curGroup.Start();
                    Fun();
                    curGroup.Assimilate();
                }
                catch (Exception e)
                {
                    string msg = e.Message;
                    curGroup.RollBack();
                }
            }
        }

        /// <summary>
        /// 封装事务的执行（Void用）
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="TransName"></param>
        /// <param name="Fun"></param>
        public static void ProcessSilently(Document curDoc, string TransName, VTFun Fun)
        {
            using (Transaction curTran = new Transaction(curDoc, TransName))
            {
                try
                {
                    // Failure handling options must be set before Start. The preprocessor is
                    // consulted when Commit raises failures, and SetClearAfterRollback(true)
                    // clears pending failure messages if the transaction is rolled back.
                    FailureHandlingOptions failOpt = curTran.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                    failOpt.SetClearAfterRollback(true);
                    curTran.SetFailureHandlingOptions(failOpt);
                    curTran.Start();
                    Fun();
                    curTran.Commit();
                }
                catch (Exception e)
                {
                    string msg = e.Message;
                    curTran.RollBack();
                }
            }
        }

        /// <summary>
        /// Same as the delegate overload, except that Fun decides the outcome: true commits and
        /// false rolls back. An exception also rolls back.
        /// </summary>
        public static void ProcessSilently(Document curDoc, string TransName, Func<bool> Fun)
        {
            using (Transaction curTran = new Transaction(curDoc, TransName))
            {
                try
                {
                    FailureHandlingOptions failOpt = curTran.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                    failOpt.SetClearAfterRollback(true);
                    curTran.SetFailureHandlingOptions(failOpt);
                    curTran.Start();
                    if(!Fun.Invoke())
                    {
                        curTran.RollBack();
                    }
                    else
                    {
                         curTran.Commit();
                    }
                   
                }
                catch (Exception e)
                {
                    string msg = e.Message;
                    curTran.RollBack();
                }
            }
        }

        /// <summary>
        /// 封装事务的执行（有返回值）
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="TransName"></param>
        /// <param name="Fun"></param>
        /// <returns>返回值，失败的话返回null</returns>
        public static object Run(Document curDoc, string TransName, TFun Fun)
        {
            // Starts as null, so a throw inside Fun returns null. If Commit itself throws, the
            // changes are rolled back but Fun's value is still returned.
            object result = null;
            using (Transaction curTran = new Transaction(curDoc, TransName))
            {
                try
                {
                    curTran.Start();
                    result = Fun();
                    curTran.Commit();
                    return result;
                }
                catch (Exception e)
                {
                    string msg = e.Message;
                    curTran.RollBack();
                    return result;
                }
            }
        }

        /// <summary>
        /// 一个例子
        /// </summary>
        /// <param name="curDoc"></param>
        public static void test_delegate(Document curDoc)
        {
            // A sample caller. The lambda's bool is boxed into the object result, and an empty
            // transaction is committed.
            Run(curDoc, "Test", () =>
            {
                bool _res = false;
              
                return _res;
            });
        }

        /// <summary>
        /// 不返回值的方法
        /// </summary>
        public delegate void VTFun();

        /// <summary>
        /// 返回值的方法
        /// </summary>
        /// <returns></returns>
        public delegate object TFun();

    }

}
