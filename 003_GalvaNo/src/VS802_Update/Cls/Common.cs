/*
 * Reports a port listening failure by writing UpdateError:2 to stdout, with no newline.
 */
using System;

namespace VS802_Update.Cls
{
    public class Common
    {
        //端口监听失败时向管理中心报告
        public static void PrintUpdateErrorByPort()
        {
            Console.Write("UpdateError:2");
        }
    }
}
