using System.Data;
using System.Windows.Forms;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// Online state of a device; the numeric values 0 and 1 are explicit.
    /// </summary>
    public enum DEV_ONLINE_STATE
    {
        NOONLINE=0,
        ONLINE=1

    }
    /// <summary>
    /// 泛型接口主要用于数据的增删改查，以及将DataRow转换为实体类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ITable<T>
    {
        /// <summary>
        /// 将DataRow转换为实体类
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        T GetEquipmentByDr(DataRow dr);


        /// <summary>
        /// 删除所指定的实体类
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        bool Del(T obj);

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        System.Collections.Generic.List<T> GetList();


    }
}
