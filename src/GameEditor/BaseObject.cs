using System.IO;
using UnityEngine;

namespace GameEditor
{
    /// <summary>
    /// 编辑器基础物体
    /// </summary>
    public abstract class EditorObject : MonoBehaviour
    {
        /// <summary>
        /// 物体编号
        /// </summary>
        public ulong m_objID;

        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="binaryWriter">文件写入接口</param>
        public abstract void WriteToFile(BinaryWriter binaryWriter);

        protected virtual void DrawSelf()
        {
        }

        /// <summary>
        /// The editor calls this whenever the scene view draws gizmos, whether or not the object is
        /// selected. Subclasses draw through DrawSelf, which draws nothing by default.
        /// </summary>
        private void OnDrawGizmos()
        {
            DrawSelf();
        }
    }

    /// <summary>
    /// NPC点
    /// </summary>
    public class NPCPoint : EditorObject
    {
        protected override void DrawSelf()
        {
            // DrawIcon looks the file up by name in the project's Assets/Gizmos folder.
            Gizmos.DrawIcon(transform.position, "npc.tif");
        }
        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="binaryWriter">文件写入接口</param>
        public override void WriteToFile(BinaryWriter binaryWriter)
        {

        }
    }

    /// <summary>
    /// 出生地
    /// </summary>
    public class SpawnPoint : EditorObject
    {
        protected override void DrawSelf()
        {
            Gizmos.DrawIcon(transform.position, "trigger.tif");
        }
        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="binaryWriter">文件写入接口</param>
        public override void WriteToFile(BinaryWriter binaryWriter)
        {

        }

        /// <summary>
        /// 出生点位置
        /// </summary>
        public Vector3 m_position;
    }

    /// <summary>
    /// 触发点
    /// </summary>
    public class TriggerPoint : EditorObject
    {
        protected override void DrawSelf()
        {
            Gizmos.DrawIcon(transform.position, "trigger.tif");
        }
        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="binaryWriter">文件写入接口</param>
        public override void WriteToFile(BinaryWriter binaryWriter)
        {

        }

        /// <summary>
        /// 触发点类型
        /// </summary>
        public enum Type
        {
            //空
            None,
            //传送
            GotoNewMap,
            //脚本
            Script,
        }

        /// <summary>
        /// 类型
        /// </summary>
        public Type m_type;

        /// <summary>
        /// 地图名
        /// </summary>
        public char[] m_mapName = new char[256];

        /// <summary>
        /// 脚本名
        /// </summary>
        public char[] m_scriptName = new char[256];

        /// <summary>
        /// 参数
        /// </summary>
        public uint m_param;
    }
}
