/*
 * Base for table services. The constructor has the subclass's SetITable override fill itable, and
 * each shown service stores itself there. QueryMySql passes that object, together with a SQL
 * string, to ServiceWrap<T>.Get to build the list.
 */
using System.Collections.Generic;
namespace ManagerCenter.Cls
{
    public abstract class ServiceBase<T>
    {
        protected ITable<T> itable;//ITable接口对象
        #region 抽象方法
        /// <summary>
        /// 抽象方法：将ITable接口对象的引用指向子类对象
        /// </summary>
        protected abstract void SetITable();
        #endregion

        #region ServiceBase()
        /// <summary>
        /// 业务类构造函数
        /// 执行流程：
        /// 1、调用其子类的ITable<T> itable接口对象
        /// </summary>
        public ServiceBase()
        {
            // This runs before the subclass constructor body, so the override can use only state
            // that is ready at that point; the shown overrides just assign this.
            SetITable();//将ITable接口对象的引用指向子类对象
        }
        #endregion

        #region -- 数据库管理 --
        /// <summary>
        /// 统一调用数据访问类中的方法
        /// </summary>
        /// <param name="Cmdsql">SQL语句</param>
        /// <returns>IList<T>泛型集合</returns>
        public virtual List<T> QueryMySql(string Cmdsql)
        {
            return ServiceWrap<T>.Get(itable, Cmdsql);
        }
        #endregion
    }
}
