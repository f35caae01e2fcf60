// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the Windows CE soft keyboard,
// which Mono lacks. It keeps only the member the program calls: whether the panel is shown.
namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        /// <summary>
        /// 输入面板是否显示
        /// </summary>
        public bool Enabled { get; set; }
    }
}
