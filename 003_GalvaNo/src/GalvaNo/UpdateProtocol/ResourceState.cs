/*
 * Holds the mutable details of one resource transfer: its destination, connection ID, transfer
 * state, resource type and type-specific data such as file path or camera resolution. It does no
 * checking of its own, so callers read and write every value directly.
 */
using System;
using System.Net;
using ResourceType = ZalraTec.ResourceClient.ResourceType;

namespace GalvaNo.UpdateProtocol
{
    public class ResourceState
    {
        /// <summary>
        /// Unlike the other values, this is a public field with no property, and it stays null
        /// until a caller assigns it.
        /// </summary>
        public byte[] dstAddr;          // 目的地の物理アドレス
        private IPEndPoint m_dst;       // 目的地のIPアドレス
        private StateType m_state;      // 転送中のプロセス状態
        private ResourceType m_type;    // リソースタイプ
        private int m_cid;              // コネクションID.  tcp/udpポート
        private int m_fileId;           // リソースのファイルID. 
        private string m_path;          // ファイルへのサーバー上のパス(ResourseType.Fileの時)
        private int m_sizeMax;          // リソースの最大サイズ. たとえば外部ファイルバッファの最大
        private ResourceFormat m_format;// 解像度(ResourceType.Cameraの時)

        /// <summary>
        /// None of these setters check their input, so null endpoints or negative IDs and sizes are
        /// stored as given.
        /// </summary>
        public IPEndPoint DstEndPoint { get { return m_dst; } set { m_dst = value; } }
        public StateType State { get { return m_state; } set{ m_state = value;} }
        public ResourceType ResourceType { get { return m_type; } set { m_type = value; } }
        public int CID { get { return m_cid; } set { m_cid = value; } }
        public int FileId { get { return m_fileId; } set { m_fileId = value; } }
        public string FilePath{ get { return m_path; } set { m_path = value; } }
        public int SizeMax { get { return m_sizeMax; } set { m_sizeMax = value; } }
        public ResourceFormat Format { get { return m_format; } set { m_format = value; } }

        public struct ResolutionStruct { // 解像度
            public int w;
            public int h;
        }
        public ResolutionStruct Resolution;

        /// <summary>
        /// Set to the creation time in 100-nanosecond UTC ticks, because field initializers run
        /// before the constructor body.
        /// </summary>
        public long startTick = DateTime.UtcNow.Ticks;


        public ResourceState()
        {
            // Resolution is a struct, so it already holds w = 0 and h = 0; this line leaves those
            // same zero values.
            Resolution = new ResolutionStruct();
        }

        /// <summary>
        /// Only Ask has an explicit value; the others follow as 1 through 4 in declaration order.
        /// </summary>
        public enum StateType
        {
            Ask = 0,
            Prepare,
            Start,
            Suspend,
            Finlish,
        };

        public enum ResourceFormat
        {
            JPEG_YUV422 = 0,
        };
    }
}
