/*
 * Carries the category response: callers loop over info.len and read info.p items, using flid as
 * the id sent for avatars and flmc as the shown name.
 */
using System.Collections.ObjectModel;
using SystemCommon.HttpRequest;

namespace Plugin_User.Model
{
    public class ModelCategory : BaseRequestModel
    {
        public ModelCategoryData info { get; set; }
    }

    public class ModelCategoryData
    {
        public int len { get; set; }
        public  ObservableCollection<ModelCategoryItem> p { get; set; }
    }

    public class ModelCategoryItem
    {
        public string flid { get; set; }
        public string flmc { get; set; }
        public string qyzt { get; set; }
    }
}
