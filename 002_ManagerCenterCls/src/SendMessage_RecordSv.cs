/*
 * Reads and updates sendmessage_record through MySQL helper calls: the highest MESSAGE_ID, and the
 * IS_SUCCESS code of a message. The id is escaped and quoted in the SQL.
 */
using Reasee.Data;

namespace ManagerCenter.Cls
{
    public class SendMessage_RecordSv
    {
        /// <summary>
        /// 获取最大的ID号
        /// </summary>
        /// <returns></returns>
        public int GetMaxID()
        {
            string Sql = "Select Max(Message_ID) from SendMessage_Record";
            return MySQL.ExecuteScalar(Sql);
        }
        /// <summary>
        /// 设置发送短信息状态
        /// </summary>
        /// <param name="id">发送记录Id</param>
        /// <param name="state">状态码</param>
        public void SetSendState(string id, int state)
        {
            // The integer state is quoted too: id "7" with state 1 gives IS_SUCCESS='1' where
            // MESSAGE_ID='7'.
            string Sql = string.Format("update sendmessage_record set IS_SUCCESS='{0}' where MESSAGE_ID='{1}'", state, Escape(id));
            MySQL.OperateMySql(Sql);
        }
        /// <summary>
        /// 得到发送的状态
        /// </summary>
        /// <param name="id">发送记录的Id</param>
        /// <returns></returns>
        public int GetState(string id)
        {
            string Sql = string.Format("Select IS_SUCCESS from SendMessage_Record where MESSAGE_ID='{0}'", Escape(id));
            return MySQL.ExecuteScalar(Sql);
        }

        /// <summary>
        /// Same escaping as in the other service classes; null passes through unchanged.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : MySql.Data.MySqlClient.MySqlHelper.EscapeString(value);
        }
    }
}
