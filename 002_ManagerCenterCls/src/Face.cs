/*
 * Holds one face record, made up of an ID, the owning person's ID and raw image bytes, and renders
 * it as text by reflecting over its public properties.
 */
using System;

namespace ManagerCenter.Cls
{
    public class Face
    {
        private int id;
        private int personID;
        private byte[] faceStream;
        public int ID
        {
            get { return this.id; }
            set { this.id = value; }
        }
        public int PersonID
        {
            get { return this.personID; }
            set { this.personID = value; }
        }
        public byte[] FaceStream
        {
            get { return this.faceStream; }
            set { this.faceStream = value; }
        }

        /// <summary>
        /// 把类转换成字符串
        /// </summary>
        public override string ToString()
        {
            string _rtn = string.Format("人脸信息:");
            Type _type = typeof(Face);
            System.Reflection.PropertyInfo[] pi = _type.GetProperties();
            foreach (System.Reflection.PropertyInfo p in pi)
            {
                // Pairs are appended with no separator, e.g.
                // ID=1PersonID=2FaceStream=System.Byte[], because formatting a byte array yields
                // its type name, not its contents.
                _rtn += string.Format("{0}={1}", p.Name, p.GetValue(this, null));
            }
            return _rtn;
        }
    }
}
