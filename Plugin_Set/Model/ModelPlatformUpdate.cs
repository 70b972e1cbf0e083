/*
 * Describes the shape of a platform update reply: ModelPlatformUpdate extends BaseRequestModel
 * with an info object, whose p property is a list of ModelPlatformUpdateItem entries. Every field
 * is a plain auto-property with no checks.
 */
using System.Collections.Generic;

namespace Plugin_Set.Model
{
    public class ModelPlatformUpdate : SystemCommon.HttpRequest.BaseRequestModel
    {
        public ModelPlatformUpdateData info
        {
            get;
            set;
        }
    }

    public class ModelPlatformUpdateData
    {
        /// <summary>
        /// len and total are strings rather than numbers, so callers must parse them before any
        /// arithmetic.
        /// </summary>
        public string len
        {
            get;
            set;
        }

        public string total
        {
            get;
            set;
        }

        public List<ModelPlatformUpdateItem> p
        {
            get;
            set;
        }
    }

    public class ModelPlatformUpdateItem
    {
        public string yymkid
        {
            get;
            set;
        }

        public string yybbh
        {
            get;
            set;
        }

        public string yymd5
        {
            get;
            set;
        }

        public string qzsjbj
        {
            get;
            set;
        }

        public string scsj
        {
            get;
            set;
        }

        public string xzdz
        {
            get;
            set;
        }
    }
}
