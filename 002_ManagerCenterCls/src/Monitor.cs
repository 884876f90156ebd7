namespace ManagerCenter.Cls
{
    /// <summary>
    /// 监视点在图上的位置（RSDevice 的 Tag）
    /// </summary>
    public class Monitor : Scheme
    {
        private string uid;

        public string UID
        {
            get { return uid; }
            set { uid = value; }
        }
    }

    /// <summary>
    /// RSDevice.DeviceType 的取值
    /// </summary>
    public class DeviceType
    {
        public const int Monitor = 1;
    }
}
