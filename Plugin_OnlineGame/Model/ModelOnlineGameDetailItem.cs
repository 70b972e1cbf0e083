/*
 * Carries one game's detail record as a plain data holder with no behaviour. Every member is an
 * auto-property: cpid and kffw are int, scsj is a DateTime, and all the others are strings.
 * Nothing validates or links the properties, so any subset may be filled. Unset strings stay null,
 * unset ints stay 0, and scsj stays DateTime.MinValue.
 */
using System.Xml.Serialization;

namespace Plugin_OnlineGame.Model
{
    /// <summary>
    /// 用户游戏下载信息文件模型
    /// </summary>
    public class ModelOnlineGameDetailItem
    {
        /// <summary>
        /// 游戏ID
        /// </summary>
        public int cpid { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string cpmc { get; set; }

        /// <summary>
        /// 产品_子类别(产品状态)
        /// </summary>
        public string cpcc { get; set; }
        /// <summary>
        /// 收录时间
        /// </summary>
        public System.DateTime scsj { get; set; }

        /// <summary>
        /// 细化分类
        /// </summary>
        public string xhjf { get; set; }

        /// <summary>
        /// Unlike its neighbours, kffw has no description. As an int it reads 0 when the source
        /// omits it, which cannot be told apart from an explicit 0.
        /// </summary>
        public int kffw { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        public string cpjs { get; set; }

        /// <summary>
        /// 配置要求
        /// </summary>
        public string pzyq { get; set; }

        /// <summary>
        /// 安装目录
        /// </summary>
        public string cpazml { get; set; }

        /// <summary>
        /// 启动连接
        /// </summary>
        public string cpqdlj { get; set; }

        /// <summary>
        /// 加速简称
        /// </summary>
        public string jsjc { get; set; }

        public string cphbxdml { get; set; }

        public string cpqzxdml { get; set; }

        /// <summary>
        /// The numbered variants 1 to 3, here and in the cpjtxltml group, are separate strings.
        /// Nothing requires them to be filled in order or at all.
        /// </summary>
        public string cpjtxdml1 { get; set; }

        public string cpjtxdml2 { get; set; }

        public string cpjtxdml3 { get; set; }

        public string cpjtxltml1 { get; set; }

        public string cpjtxltml2 { get; set; }

        public string cpjtxltml3 { get; set; }

        public string cpzzdz { get; set; }

        public string bdcc { get; set; }


        public string bdmc { get; set; }

        public string bdmd5 { get; set; }


        public string bdscsjc { get; set; }

        public string zhpj { get; set; }

        public string cpflms { get; set; }

        public string cpbqms { get; set; }
    }
}
