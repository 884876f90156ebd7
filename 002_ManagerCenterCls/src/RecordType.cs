/*
 * Gives each operation-log record a two-int code: an event category and an operation within that
 * category. It turns those codes into display text and into preset pick lists. EventType names
 * eight categories, and one nested enum per category names that category's operations. A
 * RecordType instance holds the pair as Event_Type and Operate_Type. Its str_Event_Type and
 * str_Operate_Type properties cast these ints back to enums and dispatch to a per-category label
 * method. Each label method passes Chinese text to ResxEdit.Lang.ReadResxBystrCommentOfCN and
 * joins the results; GetEventTypeList hands out the static preset list for one category.
 */
using System;
using System.Collections.Generic;
using ManagerCenter.Data;

namespace ManagerCenter.Cls
{
    /// <summary>
    /// Instances carry only the two ints; every enum, preset list and label method is static. The
    /// meaning of Operate_Type depends on Event_Type, so the two must always be read together. For
    /// example, Operate_Type 0 is READ_NETWORK under EngineeringConfig but ADD_DEPARTMENT under
    /// Staffmgt.
    /// </summary>
    public class RecordType
    {
        /// <summary>
        /// 事件类型
        /// </summary>
        public enum EventType
        {
            /// <summary>
            /// Members take the implicit values 0 to 7 in this order, and Event_Type holds those
            /// ints. Inserting or reordering members changes what any previously kept number
            /// decodes to. A new member also needs an entry in EventTypeList, a case in
            /// GetEventType, str_Operate_Type and GetEventTypeList, and its own operation enum,
            /// list and label method.
            /// </summary>
            EngineeringConfig,      //工程配置
            Staffmgt,               //工作人员管理
            Residentmgt,            //居民管理
            Card,                   //ID卡管理
            UnlockAll,              //紧急开锁
            RemoteControl,          //远程操作
            SystemSettings,         //系统设置
            FaceManage,             //智能门人脸操作
        }

        /// <summary>
        /// 智能门人脸操作类型
        /// </summary>
        public static string GetFaceManageType(FaceManageType type)
        {
            // Starting empty means a value outside the four members returns an empty string
            // instead of throwing. Such a value can come from casting an arbitrary Operate_Type,
            // because an enum cast never rejects an int.
            string lst = string.Empty;
            if (type == FaceManageType.Add)
            {
                // Each label is three lookups joined in order: the verb, a lookup of an empty key,
                // then 人脸. Add (0) yields the result for 添加, then the result for the empty key,
                // then the result for 人脸.
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("人脸");
            }
            else if (type == FaceManageType.Delete)
            {
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("人脸");
            }
            else if (type == FaceManageType.Register)
            {
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("注册") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("人脸");
            }
            else if (type == FaceManageType.Logout)
            {
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("注销") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("人脸");
            }
            // Reached with lst still empty when no branch matched.
            return lst;
        }
        /// <summary>
        /// Holds all eight categories in declaration order, so enumerating it yields Event_Type
        /// values 0 to 7 in sequence. It is filled by hand rather than from the enum, so a new
        /// EventType member must be added here as well. It is a public mutable field, so any code
        /// can change its contents.
        /// </summary>
        public static List<EventType> EventTypeList = new List<EventType>()
        {
            EventType.EngineeringConfig,
            EventType.Staffmgt,
            EventType.Residentmgt,
            EventType.Card,
            EventType.UnlockAll,
            EventType.RemoteControl,
            EventType.SystemSettings,
            EventType.FaceManage
        };
        /// <summary>
        /// 智能门人脸操作类型
        /// </summary> 
        public enum FaceManageType
        {
            /// <summary>
            /// Values run 0 to 3 and are what Operate_Type holds when Event_Type is FaceManage (7).
            /// </summary>
            Add,
            Delete,
            Register,
            Logout
        }

        /// <summary>
        /// One preset record per face operation, in enum order, each tagged FaceManage (7) with
        /// Operate_Type 0 to 3. GetEventTypeList returns this very instance, so changes a caller
        /// makes to it are seen by every later caller.
        /// </summary>
        public static List<RecordType> FaceManageTypeLists = new List<RecordType>()
        {
            new RecordType(){Event_Type = (int)EventType.FaceManage,Operate_Type = (int)FaceManageType.Add},
            new RecordType(){Event_Type = (int)EventType.FaceManage,Operate_Type = (int)FaceManageType.Delete},
            new RecordType(){Event_Type = (int)EventType.FaceManage,Operate_Type = (int)FaceManageType.Register},
            new RecordType(){Event_Type = (int)EventType.FaceManage,Operate_Type = (int)FaceManageType.Logout},
        };


        /// <summary>
        /// 工程配置操作类型
        /// </summary>
        public enum EngineeringType
        {
            /// <summary>
            /// The 24 members take values 0 to 23, with DOWN_CORNET last at 23. These are the
            /// Operate_Type values that mean anything when Event_Type is EngineeringConfig (0).
            /// </summary>
            READ_NETWORK,       //读取联网设备
            ADD_GUARD,          //添加管理机
            DEL_GUARD,          //删除管理机
            ADD_POW,            //添加管理机电源
            DEL_POW,            //删除管理机电源
            ADD_PERIMETERGATE,  //添加围墙机
            DEL_PERIMETERGATE,  //删除围墙机
            ADD_CARD,           //添加管理机刷卡头
            DEL_CARD,           //删除管理机刷卡头
            ADD_UNIT,           //添加单元
            DEL_UNIT,           //删除单元
            ADD_UNIT_POW,       //添加单元电源
            DEL_UNIT_POW,       //删除单元电源
            ADD_ELEVOTAR,       //添加电梯联动模块
            DEL_ELEVOTAR,       //删除电梯联动模块
            ADD_DOORSTATION,    //添加门口机
            DEL_DOORSTATION,    //删除门口机
            ADD_CARDUNIT,       //添加单元刷卡头
            DEL_CARDUNIT,       //删除单元刷卡头
            ADD_INDOORPHONE,    //添加室内机
            DEL_INDOORPHONE,    //删除室内机
            ADD_SECONDOORSTATION,//添加小门口机
            DEL_SECONDOORSTATION,//删除小门口机
            DOWN_CORNET,        //下载逻辑地址
        }

        /// <summary>
        /// 业主操作类型
        /// </summary>
        public enum ResidentType
        {
            /// <summary>
            /// Values 0 to 2, read only when Event_Type is Residentmgt (2).
            /// </summary>
            ADD_RESIDENT,   //添加业主
            DEL_RESIDENT,   //删除业主
            MOD_RESIDENT,   //修改业主
        }

        /// <summary>
        /// 工作人员操作类型
        /// </summary>
        public enum StaffType
        {
            /// <summary>
            /// Values 0 to 5, read only when Event_Type is Staffmgt (1). The first three concern
            /// departments and the last three concern staff.
            /// </summary>
            ADD_DEPARTMENT, //添加部门
            DEL_DEPARTMENT, //删除部门
            MOD_DEPARTMENT, //修改部门
            ADD_STAFF,      //添加工作人员
            DEL_STAFF,      //删除工作人员
            MOD_STAFF,      //修改工作人员
        }

        /// <summary>
        /// 门禁卡操作类型
        /// </summary>
        public enum CardType
        {
            /// <summary>
            /// Values 0 to 11, read only when Event_Type is Card (3). For example, LOST_CARD is 5
            /// and DEL_ALL_CARD_TO_DEVICE is 11.
            /// </summary>
            MOD_BELONG,             //修改卡所属
            MOD_VALIDITY,           //修改有效期
            ADD_CARD_TO_DEVICE,     //添加卡到设备
            LOGOUT_CARD_TO_DEVICE,  //从设备注销卡
            DEL_CARD_TO_DEVICE,     //从设备删除卡
            LOST_CARD,              //挂失卡
            LOST_CARD_CANCEL,       //取消挂失卡
            DEL_CARD,               //删除卡
            REGISTER_CARD,          //注册卡
            Enroll_CARD,            //录入卡
            BULK_REGISTER_CARD,     //批量注册卡
            DEL_ALL_CARD_TO_DEVICE, //清空设备卡
        }

        /// <summary>
        /// 开锁操作类型
        /// </summary>
        public enum UnlockType
        {
            /// <summary>
            /// The only member, value 0, read when Event_Type is UnlockAll (4).
            /// </summary>
            UNLOCKALL,              //紧急开锁
        }

        /// <summary>
        /// 升级操作类型
        /// </summary>
        public enum UpgradeType
        {
            /// <summary>
            /// Values 0 to 2. str_Operate_Type and GetEventTypeList pair this enum with the
            /// RemoteControl category (5); no category of its own name uses it.
            /// </summary>
            SOFTWARE,               //程序升级
            LOGO,                   //LOGO升级
            BACKGROUND,             //背景图片升级
        }

        /// <summary>
        /// 系统设置操作类型
        /// </summary>
        public enum SettingsType
        {
            /// <summary>
            /// Values 0 to 10, read only when Event_Type is SystemSettings (6). The first six
            /// members are labelled by whole phrases and the last five by joined parts.
            /// </summary>
            MOD_PASSWORD,               //修改密码
            LOG_OFF,                    //注销
            ENABLE_RUN_AT_STARTUP,      //开机启动
            DISABLE_RUN_AT_STARTUP,     //开机不启动
            SYSTEM_RUN,                 //系统启动
            SYSTEM_EXIT,                //系统退出
            ENABLE_FAULT_ALARM,         //启用故障报警
            DISABLE_FAULT_ALARM,        //不启用故障报警
            ENABLE_CORNET,              //启用逻辑地址
            DISABLE_CORNET,             //不启用逻辑地址
            IMPORT_CORNET,              //导入逻辑地址
        }

        /// <summary>
        /// Defaults to 0, which decodes as EngineeringConfig. A RecordType built without setting
        /// either property therefore reads as EngineeringConfig with READ_NETWORK.
        /// </summary>
        private int event_type;
        /// <summary>
        /// 事件类型
        /// </summary>
        public int Event_Type
        {
            get { return event_type; }
            set { event_type = value; }
        }
        /// <summary>
        /// Accepts any int without checking. Which enum decodes it is chosen by Event_Type at read
        /// time.
        /// </summary>
        private int operate_type;
        /// <summary>
        /// 操作类型
        /// </summary>
        public int Operate_Type
        {
            get { return operate_type; }
            set { operate_type = value; }
        }

        /// <summary>
        /// Casting to EventType never throws, even for ints outside 0 to 7; those fall to the
        /// default branch of GetEventType. For example, Event_Type 3 casts to Card and yields the
        /// lookup of 门禁卡.
        /// </summary>
        public string str_Event_Type
        {
            get
            {
                return GetEventType((EventType)Event_Type);
            }
        }
        /// <summary>
        /// Worked case: Event_Type 3 and Operate_Type 5 select Card, then CardType.LOST_CARD. The
        /// result is the lookup of 挂失, then the lookup of the empty key, then the lookup of 卡,
        /// joined.
        /// </summary>
        public string str_Operate_Type
        {
            get
            {
                // The empty default is what comes back in three cases: Event_Type outside 0 to 7
                // matches no case, an Operate_Type outside its enum is left empty by the label
                // method, or a lookup throws.
                string lst = string.Empty;
                // Any exception from a label method is caught and discarded. lst then still holds
                // its empty default, because the assignment that would have set it never
                // completed.
                try
                {
                    // Event_Type picks which operation enum Operate_Type is cast to. The cast
                    // itself cannot fail, so mismatches show up only as empty text.
                    switch ((EventType)Event_Type)
                    {
                        case EventType.EngineeringConfig:
                            lst = GetEngineeringType((EngineeringType)Operate_Type);
                            break;
                        case EventType.Staffmgt:
                            lst = GetStaffType((StaffType)Operate_Type);
                            break;
                        case EventType.Residentmgt:
                            lst = GetResidentType((ResidentType)Operate_Type);
                            break;
                        case EventType.Card:
                            lst = GetCardType((CardType)Operate_Type);
                            break;
                        case EventType.UnlockAll:
                            lst = GetUnlockType((UnlockType)Operate_Type);
                            break;
                        // RemoteControl decodes its operations as UpgradeType, the same pairing
                        // that GetEventTypeList and UpgradeTypeLists use.
                        case EventType.RemoteControl:
                            lst = GetUpgradeType((UpgradeType)Operate_Type);
                            break;
                        case EventType.SystemSettings:
                            lst = GetSettingsType((SettingsType)Operate_Type);
                            break;
                        // FaceManage (7) is the last category and maps to GetFaceManageType.
                        case EventType.FaceManage:
                            lst = GetFaceManageType((FaceManageType)Operate_Type);
                            break;
                    }
                }
                catch (Exception)
                {
                }
                return lst;
            }
        }

        /// <summary>
        /// Returns the shared preset list for one category; for example, Card returns CardTypeLists
        /// with its 12 records. The static instance itself is returned, so adding to, removing from
        /// or sorting the result changes it for every other caller.
        /// </summary>
        public static List<RecordType> GetEventTypeList(EventType type)
        {
            // This fresh list is replaced in every named case. It reaches the caller only when
            // type lies outside 0 to 7, and then the caller gets an empty list of its own.
            List<RecordType> lst = new List<RecordType>();

            switch (type)
            {
                case EventType.EngineeringConfig:
                    lst = EngineeringTypeLists;
                    break;
                case EventType.Staffmgt:
                    lst = StaffTypeLists;
                    break;
                case EventType.Residentmgt:
                    lst = ResidentTypeLists;
                    break;
                case EventType.Card:
                    lst = CardTypeLists;
                    break;
                case EventType.UnlockAll:
                    lst = UnlockTypeLists;
                    break;
                case EventType.RemoteControl:
                    lst = UpgradeTypeLists;
                    break;
                case EventType.SystemSettings:
                    lst = SettingsTypeLists;
                    break;
                case EventType.FaceManage:
                    lst = FaceManageTypeLists;
                    break;
                // Only ints outside 0 to 7, cast to EventType, can land here.
                default:
                    break;
            }
            return lst;
        }

        /// <summary>
        /// Makes one lookup per category with a fixed Chinese label. For example, Residentmgt
        /// passes 业主信息管理 and FaceManage passes 人脸操作.
        /// </summary>
        public static string GetEventType(EventType type)
        {
            string lst = string.Empty;
            switch (type)
            {
                case EventType.EngineeringConfig:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("工程配置");
                    break;
                case EventType.Staffmgt:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("工作人员管理");
                    break;
                case EventType.Residentmgt:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("业主信息管理");
                    break;
                case EventType.Card:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("门禁卡");
                    break;
                case EventType.UnlockAll:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("紧急开锁");
                    break;
                case EventType.RemoteControl:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("远程操作");
                    break;
                case EventType.SystemSettings:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("系统设置");
                    break;
                case EventType.FaceManage:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("人脸操作");
                    break;
                // Unlike the operation label methods, an unknown category yields a lookup result
                // (of 未知) rather than an empty string.
                default:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("未知");
                    break;
            }
            return lst;
        }


        /// <summary>
        /// Holds 24 records in enum order, so entry i carries Operate_Type i and every entry is
        /// tagged EngineeringConfig (0). Static field initializers run in textual order when the
        /// class is first used; none of these lists reads another, so their order among themselves
        /// does not matter.
        /// </summary>
        public static List<RecordType> EngineeringTypeLists = new List<RecordType>()
        {

            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.READ_NETWORK},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.ADD_GUARD},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.DEL_GUARD},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.ADD_POW},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.DEL_POW},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.ADD_PERIMETERGATE},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.DEL_PERIMETERGATE},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.ADD_CARD},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.DEL_CARD},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.ADD_UNIT},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.DEL_UNIT},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.ADD_UNIT_POW},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.DEL_UNIT_POW},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.ADD_ELEVOTAR},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.DEL_ELEVOTAR},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.ADD_DOORSTATION},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.DEL_DOORSTATION},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.ADD_CARDUNIT},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.DEL_CARDUNIT},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.ADD_INDOORPHONE},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.DEL_INDOORPHONE},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.ADD_SECONDOORSTATION},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.DEL_SECONDOORSTATION},
            new RecordType(){Event_Type = (int)EventType.EngineeringConfig,Operate_Type = (int)EngineeringType.DOWN_CORNET}
        };

        /// <summary>
        /// READ_NETWORK uses one whole-phrase lookup. Every other member joins three lookups: a
        /// verb (添加, 删除 or 下载), the empty key, then the device noun. A value with no case returns
        /// the empty default.
        /// </summary>
        public static string GetEngineeringType(EngineeringType type)
        {
            string lst = string.Empty;
            switch (type)
            {
                case EngineeringType.READ_NETWORK:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("读取联网设备");
                    break;
                case EngineeringType.ADD_GUARD:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("管理机");
                    break;
                case EngineeringType.DEL_GUARD:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("管理机");
                    break;
                // The networked power and card-reader members pass 联网电源 and 联网刷卡头. Their
                // unit-level counterparts further down pass 单元电源 and 单元刷卡头, so the two families
                // produce different labels.
                case EngineeringType.ADD_POW:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("联网电源");
                    break;
                case EngineeringType.DEL_POW:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("联网电源");
                    break;
                case EngineeringType.ADD_PERIMETERGATE:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("围墙机");
                    break;
                case EngineeringType.DEL_PERIMETERGATE:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("围墙机");
                    break;
                case EngineeringType.ADD_CARD:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("联网刷卡头");
                    break;
                case EngineeringType.DEL_CARD:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("联网刷卡头");
                    break;
                case EngineeringType.ADD_UNIT:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("单元");
                    break;
                case EngineeringType.DEL_UNIT:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("单元");
                    break;
                case EngineeringType.ADD_UNIT_POW:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("单元电源");
                    break;
                case EngineeringType.DEL_UNIT_POW:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("单元电源");
                    break;
                case EngineeringType.ADD_ELEVOTAR:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("电梯联动模块");
                    break;
                case EngineeringType.DEL_ELEVOTAR:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("电梯联动模块");
                    break;
                case EngineeringType.ADD_DOORSTATION:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("门口机");
                    break;
                case EngineeringType.DEL_DOORSTATION:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("门口机");
                    break;
                case EngineeringType.ADD_CARDUNIT:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("单元刷卡头");
                    break;
                case EngineeringType.DEL_CARDUNIT:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("单元刷卡头");
                    break;
                case EngineeringType.ADD_INDOORPHONE:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("室内机");
                    break;
                case EngineeringType.DEL_INDOORPHONE:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("室内机");
                    break;
                case EngineeringType.ADD_SECONDOORSTATION:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("小门口机");
                    break;
                case EngineeringType.DEL_SECONDOORSTATION:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("小门口机");
                    break;
                // The only member whose verb is 下载; its noun 逻辑地址 is also used by three
                // SettingsType labels.
                case EngineeringType.DOWN_CORNET:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("下载") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("逻辑地址");
                    break;
            }
            // Still empty when the value matched no case.
            return lst;
        }

        /// <summary>
        /// Holds six records in StaffType order, each tagged Staffmgt (1), so entry i carries
        /// Operate_Type i.
        /// </summary>
        public static List<RecordType> StaffTypeLists = new List<RecordType>()
        {
            new RecordType(){Event_Type = (int)EventType.Staffmgt,Operate_Type = (int)StaffType.ADD_DEPARTMENT},
            new RecordType(){Event_Type = (int)EventType.Staffmgt,Operate_Type = (int)StaffType.DEL_DEPARTMENT},
            new RecordType(){Event_Type = (int)EventType.Staffmgt,Operate_Type = (int)StaffType.MOD_DEPARTMENT},
            new RecordType(){Event_Type = (int)EventType.Staffmgt,Operate_Type = (int)StaffType.ADD_STAFF},
            new RecordType(){Event_Type = (int)EventType.Staffmgt,Operate_Type = (int)StaffType.DEL_STAFF},
            new RecordType(){Event_Type = (int)EventType.Staffmgt,Operate_Type = (int)StaffType.MOD_STAFF},
        };

        /// <summary>
        /// Compares the value against each member in turn. The first three members pair 添加, 删除 and
        /// 修改 with 部门, and the last three pair the same verbs with 工作人员. Any other value leaves the
        /// empty default.
        /// </summary>
        public static string GetStaffType(StaffType type)
        {
            string lst = string.Empty;
            if (type == StaffType.ADD_DEPARTMENT)
            {
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("部门");
            }
            else if (type == StaffType.DEL_DEPARTMENT)
            {
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("部门");
            }
            else if (type == StaffType.MOD_DEPARTMENT)
            {
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("修改") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("部门");
            }
            else if (type == StaffType.ADD_STAFF)
            {
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("工作人员");
            }
            else if (type == StaffType.DEL_STAFF)
            {
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("工作人员");
            }
            else if (type == StaffType.MOD_STAFF)
            {
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("修改") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("工作人员");
            }
            return lst;
        }

        /// <summary>
        /// Holds three records in ResidentType order, each tagged Residentmgt (2).
        /// </summary>
        public static List<RecordType> ResidentTypeLists = new List<RecordType>()
        {
            new RecordType(){Event_Type = (int)EventType.Residentmgt,Operate_Type = (int)ResidentType.ADD_RESIDENT},
            new RecordType(){Event_Type = (int)EventType.Residentmgt,Operate_Type = (int)ResidentType.DEL_RESIDENT},
            new RecordType(){Event_Type = (int)EventType.Residentmgt,Operate_Type = (int)ResidentType.MOD_RESIDENT}
        };

        /// <summary>
        /// Uses the same three-lookup form with the noun 业主. For example, MOD_RESIDENT (2) gives
        /// the lookup of 修改, then the empty key, then 业主.
        /// </summary>
        public static string GetResidentType(ResidentType type)
        {
            string lst = string.Empty;
            if (type == ResidentType.ADD_RESIDENT)
            {
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("添加") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("业主");
            }
            else if (type == ResidentType.DEL_RESIDENT)
            {
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("业主");
            }
            else if (type == ResidentType.MOD_RESIDENT)
            {
                lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("修改") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("业主");
            }
            return lst;
        }

        /// <summary>
        /// Holds twelve records in CardType order, each tagged Card (3), so entry i carries
        /// Operate_Type i.
        /// </summary>
        public static List<RecordType> CardTypeLists = new List<RecordType>()
        {
            new RecordType(){Event_Type = (int)EventType.Card,Operate_Type = (int)CardType.MOD_BELONG},
            new RecordType(){Event_Type = (int)EventType.Card,Operate_Type = (int)CardType.MOD_VALIDITY},
            new RecordType(){Event_Type = (int)EventType.Card,Operate_Type = (int)CardType.ADD_CARD_TO_DEVICE},
            new RecordType(){Event_Type = (int)EventType.Card,Operate_Type = (int)CardType.LOGOUT_CARD_TO_DEVICE},
            new RecordType(){Event_Type = (int)EventType.Card,Operate_Type = (int)CardType.DEL_CARD_TO_DEVICE},
            new RecordType(){Event_Type = (int)EventType.Card,Operate_Type = (int)CardType.LOST_CARD},
            new RecordType(){Event_Type = (int)EventType.Card,Operate_Type = (int)CardType.LOST_CARD_CANCEL},
            new RecordType(){Event_Type = (int)EventType.Card,Operate_Type = (int)CardType.DEL_CARD},
            new RecordType(){Event_Type = (int)EventType.Card,Operate_Type = (int)CardType.REGISTER_CARD},
            new RecordType(){Event_Type = (int)EventType.Card,Operate_Type = (int)CardType.Enroll_CARD},
            new RecordType(){Event_Type = (int)EventType.Card,Operate_Type = (int)CardType.BULK_REGISTER_CARD},
            new RecordType(){Event_Type = (int)EventType.Card,Operate_Type = (int)CardType.DEL_ALL_CARD_TO_DEVICE}
        };

        /// <summary>
        /// Most members use the three-lookup form. ADD_CARD_TO_DEVICE passes 注册 as its verb, the
        /// same verb as REGISTER_CARD. The two differ only by noun: 设备卡 versus 卡.
        /// </summary>
        public static string GetCardType(CardType type)
        {
            string lst = string.Empty;
            switch (type)
            {
                case CardType.MOD_BELONG:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("修改") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("卡所属");
                    break;
                case CardType.MOD_VALIDITY:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("修改") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("有效期");
                    break;
                case CardType.ADD_CARD_TO_DEVICE:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("注册") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("设备卡");
                    break;
                case CardType.LOGOUT_CARD_TO_DEVICE:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("注销") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("设备卡");
                    break;
                case CardType.DEL_CARD_TO_DEVICE:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("设备卡");
                    break;
                case CardType.LOST_CARD:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("挂失") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("卡");
                    break;
                case CardType.LOST_CARD_CANCEL:
                    // Chains five lookups: 取消, the empty key, 挂失, the empty key, then 卡. This
                    // places two verbs before the noun.
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("取消") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("挂失") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("卡");
                    break;
                case CardType.DEL_CARD:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("删除") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("卡");
                    break;
                case CardType.REGISTER_CARD:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("注册") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("卡");
                    break;
                case CardType.Enroll_CARD:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("录入") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("卡");
                    break;
                case CardType.BULK_REGISTER_CARD:
                    // Passes the whole phrase in a single call instead of joining verb and noun,
                    // unlike its neighbours.
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("批量卡注册");
                    break;
                case CardType.DEL_ALL_CARD_TO_DEVICE:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("清空") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("设备卡");
                    break;
            }
            // Empty for any value outside 0 to 11.
            return lst;
        }

        /// <summary>
        /// A single record: UnlockAll (4) with UNLOCKALL (0).
        /// </summary>
        public static List<RecordType> UnlockTypeLists = new List<RecordType>()
        {
            new RecordType(){Event_Type = (int)EventType.UnlockAll,Operate_Type = (int)UnlockType.UNLOCKALL}
        };

        /// <summary>
        /// Passes the same text, 紧急开锁, that GetEventType passes for UnlockAll, so the category and
        /// the operation get the same label.
        /// </summary>
        public static string GetUnlockType(UnlockType type)
        {
            string lst = string.Empty;
            switch (type)
            {
                case UnlockType.UNLOCKALL:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("紧急开锁");
                    break;
            }
            return lst;
        }

        /// <summary>
        /// Three records tagged RemoteControl (5), matching how str_Operate_Type decodes that
        /// category.
        /// </summary>
        public static List<RecordType> UpgradeTypeLists = new List<RecordType>()
        {
            new RecordType(){Event_Type = (int)EventType.RemoteControl,Operate_Type = (int)UpgradeType.SOFTWARE},
            new RecordType(){Event_Type = (int)EventType.RemoteControl,Operate_Type = (int)UpgradeType.LOGO},
            new RecordType(){Event_Type = (int)EventType.RemoteControl,Operate_Type = (int)UpgradeType.BACKGROUND}
        };

        /// <summary>
        /// Every label ends with the lookup of 远程升级; only the first part varies with the member.
        /// </summary>
        public static string GetUpgradeType(UpgradeType type)
        {
            string lst = string.Empty;
            switch (type)
            {
                case UpgradeType.SOFTWARE:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("程序") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("远程升级");
                    break;
                case UpgradeType.LOGO:
                    // LOGO is prepended as a literal without a lookup, so this part does not vary
                    // with what the lookup returns.
                    lst = "LOGO" + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("远程升级");
                    break;
                case UpgradeType.BACKGROUND:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("背景图片") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("远程升级");
                    break;
            }
            return lst;
        }

        /// <summary>
        /// Holds eleven records in SettingsType order, each tagged SystemSettings (6), so entry i
        /// carries Operate_Type i.
        /// </summary>
        public static List<RecordType> SettingsTypeLists = new List<RecordType>()
        {
            new RecordType(){Event_Type = (int)EventType.SystemSettings,Operate_Type = (int)SettingsType.MOD_PASSWORD},
            new RecordType(){Event_Type = (int)EventType.SystemSettings,Operate_Type = (int)SettingsType.LOG_OFF},
            new RecordType(){Event_Type = (int)EventType.SystemSettings,Operate_Type = (int)SettingsType.ENABLE_RUN_AT_STARTUP},
            new RecordType(){Event_Type = (int)EventType.SystemSettings,Operate_Type = (int)SettingsType.DISABLE_RUN_AT_STARTUP},
            new RecordType(){Event_Type = (int)EventType.SystemSettings,Operate_Type = (int)SettingsType.SYSTEM_RUN},
            new RecordType(){Event_Type = (int)EventType.SystemSettings,Operate_Type = (int)SettingsType.SYSTEM_EXIT},
            new RecordType(){Event_Type = (int)EventType.SystemSettings,Operate_Type = (int)SettingsType.ENABLE_FAULT_ALARM},
            new RecordType(){Event_Type = (int)EventType.SystemSettings,Operate_Type = (int)SettingsType.DISABLE_FAULT_ALARM},
            new RecordType(){Event_Type = (int)EventType.SystemSettings,Operate_Type = (int)SettingsType.ENABLE_CORNET},
            new RecordType(){Event_Type = (int)EventType.SystemSettings,Operate_Type = (int)SettingsType.DISABLE_CORNET},
            new RecordType(){Event_Type = (int)EventType.SystemSettings,Operate_Type = (int)SettingsType.IMPORT_CORNET}
        };

        /// <summary>
        /// The first six members use single whole-phrase lookups and the last five join verb, empty
        /// key and noun. LOG_OFF passes 注销, the same text used as a verb in the face and card
        /// labels.
        /// </summary>
        public static string GetSettingsType(SettingsType type)
        {
            string lst = string.Empty;
            switch (type)
            {
                case SettingsType.MOD_PASSWORD:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("修改密码");
                    break;
                case SettingsType.LOG_OFF:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("注销");
                    break;
                case SettingsType.ENABLE_RUN_AT_STARTUP:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("开机启动");
                    break;
                case SettingsType.DISABLE_RUN_AT_STARTUP:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("开机不启动");
                    break;
                case SettingsType.SYSTEM_RUN:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("系统启动");
                    break;
                case SettingsType.SYSTEM_EXIT:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("系统退出");
                    break;
                case SettingsType.ENABLE_FAULT_ALARM:
                    // Each enable/disable pair shares its noun lookup and differs only in 启用
                    // versus 不启用.
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("启用") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("故障报警");
                    break;
                case SettingsType.DISABLE_FAULT_ALARM:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("不启用") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("故障报警");
                    break;
                case SettingsType.ENABLE_CORNET:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("启用") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("逻辑地址");
                    break;
                case SettingsType.DISABLE_CORNET:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("不启用") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("逻辑地址");
                    break;
                case SettingsType.IMPORT_CORNET:
                    lst = ResxEdit.Lang.ReadResxBystrCommentOfCN("导入") + ResxEdit.Lang.ReadResxBystrCommentOfCN("") + ResxEdit.Lang.ReadResxBystrCommentOfCN("逻辑地址");
                    break;

            }
            // Empty for any value outside 0 to 10.
            return lst;
        }
    }
}
