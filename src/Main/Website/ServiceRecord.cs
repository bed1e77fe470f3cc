/*
 * Represents one row of the service list grid. Id, Index, Title, Column, CreatedTime and Status
 * are plain properties, filled once when a page loads, and they do not notify bindings. Only
 * StatusDescription and OperationChangeEnableText raise PropertyChanged, so a toggled status
 * becomes visible only after those two are reassigned.
 */
namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// 服务方案记录
    /// </summary>
    public class ServiceRecord : ViewModelBase
    {
        /// <summary>
        /// Both backing fields are set through the list view's SetServiceRecordStatus after each
        /// load or status change.
        /// </summary>
        private string _statusDescription;
        private string _operationChangeEnableText;

        /// <summary>
        /// Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 专栏
        /// </summary>
        public string Column { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public string CreatedTime { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 状态描述
        /// </summary>
        public string StatusDescription
        {
            get { return _statusDescription; }
            set
            {
                _statusDescription = value;
                OnPropertyChanged("StatusDescription");
            }
        }

        /// <summary>
        /// 改变是否启用操作文本
        /// </summary>
        public string OperationChangeEnableText
        {
            get { return _operationChangeEnableText; }
            set
            {
                _operationChangeEnableText = value;
                OnPropertyChanged("OperationChangeEnableText");
            }
        }
    }
}
