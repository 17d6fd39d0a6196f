using System;
using System.Windows.Controls;

namespace SOLDERA.NormalizeBI.ConfigurationWizard
{
    /// <summary>
    /// Contract for every wizard page. NextStep and PreStep link the pages. SetProperty returning
    /// false keeps the wizard on the page. ReadProperty runs on entering it.
    /// </summary>
    public interface MyControls
    {        
        /// <summary>
        /// 下一步
        /// </summary>
        UserControl NextStep { get; set; }
        /// <summary>
        /// 上一步
        /// </summary>
        UserControl PreStep { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        String Title { get; set; }
        /// <summary>
        /// 数据校验
        /// </summary>
        void SetValidateApi();
        /// <summary>
        /// 验证通过后需要做的
        /// </summary>
         bool SetProperty();
        
        /// <summary>
        /// 进入当前页面，配置肯定是可读的
        /// </summary>
        void ReadProperty();

    }
}
