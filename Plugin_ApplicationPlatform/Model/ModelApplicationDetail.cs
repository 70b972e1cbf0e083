using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SystemCommon;
using SystemCommon.HttpRequest;

namespace Plugin_ApplicationPlatform.Model
{
    /// <summary>
    /// 应用中心列表详情模型
    /// </summary>
    public class ModelApplicationDetail : BaseRequestModel
    {
        private ModelApplicationDetailData _info = null;
        /// <summary>
        /// 信息
        /// </summary>
        public ModelApplicationDetailData info
        {
            get { return _info; }
            set { _info = value; }
        }
    }

    /// <summary>
    /// Detail payload with the same len, total and p shape as the list payload.
    /// </summary>
    public class ModelApplicationDetailData
    {
        private int _len = 0;
        public int len
        {
            get { return _len; }
            set { _len = value; }
        }

        private int _total = 0;
        public int total
        {
            get { return _total; }
            set { _total = value; }
        }

        /// <summary>
        /// Null until set. Check it before iterating or binding.
        /// </summary>
        private ObservableCollection<ModelApplicationDetailItem> _p = null;
        public ObservableCollection<ModelApplicationDetailItem> p
        {
            get { return _p; }
            set { _p = value; }
        }
    }

    /// <summary>
    /// 应用详情
    /// </summary>
    public class ModelApplicationDetailItem
    {
        /// <summary>
        /// 应用模块ID
        /// </summary>
        public String yymkid { get; set; }
        /// <summary>
        /// 应用模块名称
        /// </summary>
        public String yymkmc { get; set; }
        /// <summary>
        /// 应用模块简称
        /// </summary>
        public String yymkjc { get; set; }
        /// <summary>
        /// 应用模块大小
        /// </summary>
        public String yymkdx { get; set; }
        /// <summary>
        /// 应用版本号
        /// </summary>
        public String yybbh { get; set; }
        /// <summary>
        /// MD5
        /// </summary>
        public String yymd5 { get; set; }
        /// <summary>
        /// 强制升级标记
        /// </summary>
        public String qzsjbj { get; set; }
        /// <summary>
        /// 上传时间
        /// </summary>
        public String scsj { get; set; }
        /// <summary>
        /// 下载次数
        /// </summary>
        public String xzcs { get; set; }
        /// <summary>
        /// 下载积分
        /// </summary>
        public String xhjf { get; set; }
        /// <summary>
        /// 可访问服务
        /// </summary>
        public String kffw { get; set; }
        /// <summary>
        /// 应用开发者介绍
        /// </summary>
        public String yykfzjs { get; set; }
        /// <summary>
        /// 应用介绍
        /// </summary>
        public String yyjs { get; set; }
        /// <summary>
        /// 应用安装目录
        /// </summary>
        public String yyazml { get; set; }
        /// <summary>
        /// 应用启动路径
        /// </summary>
        public String yyqdlj { get; set; }
        /// <summary>
        /// 产品海报详大图
        /// </summary>
        public String cphbxdml { get; set; }
        /// <summary>
        /// 产品抢占详大图
        /// </summary>
        public String cpqzxdml { get; set; }
        /// <summary>
        /// 产品纠图详大图一
        /// </summary>
        public String cpjtxdml1 { get; set; }
        /// <summary>
        /// 产品纠图详大图二
        /// </summary>
        public String cpjtxdml2 { get; set; }
        /// <summary>
        /// 产品纠图详大图三
        /// </summary>
        public String cpjtxdml3 { get; set; }
        /// <summary>
        /// 产品纠图略图一
        /// </summary>
        public String cpjtxltml1 { get; set; }
        /// <summary>
        /// 产品纠图略图二
        /// </summary>
        public String cpjtxltml2 { get; set; }
        /// <summary>
        /// 产品纠图略图三
        /// </summary>
        public String cpjtxltml3 { get; set; }
        /// <summary>
        /// 综合评价
        /// </summary>
        public String zhpj { get; set; }
        /// <summary>
        /// 应用地址
        /// </summary>
        public String yydz { get; set; }
    }

    /// <summary>
    /// 应用搜索／推荐
    /// </summary>
    public class ModelApplicationRecommend : BaseRequestModel
    {
        /// <summary>
        /// 返回内容
        /// </summary>
        public ModelApplicationRecommendData info { get; set; }
    }

    /// <summary>
    /// 应用搜索／推荐实体－返回内容
    /// </summary>
    public class ModelApplicationRecommendData
    {
        /// <summary>
        /// 长度
        /// </summary>
        public int len { get; set; }
        /// <summary>
        /// 推荐搜索集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ModelApplicationRecommendItem> p { get; set; }
    }

    /// <summary>
    /// 推荐搜索项
    /// </summary>
    public class ModelApplicationRecommendItem
    {
        /// <summary>
        /// 产品主键
        /// </summary>
        public String yymkid { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public String cpmc { get; set; }
        /// <summary>
        /// 推荐时间
        /// </summary>
        public DateTime tjsj { get; set; }
        /// <summary>
        /// 产品点赞
        /// </summary>
        public String cpdx { get; set; }
        /// <summary>
        /// 综合评价
        /// </summary>
        public String zhpj { get; set; }
        /// <summary>
        /// 图片地址
        /// </summary>
        public String tpdz { get; set; }
    }

    /// <summary>
    /// 应用习作
    /// </summary>
    public class ModelApplicationVideo : BaseRequestModel
    {
        /// <summary>
        /// 返回内容
        /// </summary>
        public ModelApplicationVideoData info { get; set; }
    }

    /// <summary>
    /// 应用习作实体－返回内容
    /// </summary>
    public class ModelApplicationVideoData
    {
        /// <summary>
        /// 长度
        /// </summary>
        public int len { get; set; }
        /// <summary>
        /// 推荐习作集合
        /// </summary>
        public List<ModelApplicationVideoItem> p { get; set; }
    }

    /// <summary>
    /// 推荐习作项
    /// </summary>
    public class ModelApplicationVideoItem
    {
        /// <summary>
        /// 产品ID
        /// </summary>
        public String cpid { get; set; }
        /// <summary>
        /// 视频ID
        /// </summary>
        public Int32 spid { get; set; }
        /// <summary>
        /// 视频简介
        /// </summary>
        public String spsy { get; set; }
        /// <summary>
        /// 视频地址
        /// </summary>
        public String spdz { get; set; }
    }
}
