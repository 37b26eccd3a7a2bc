namespace ReflectionStudio.Components.UserControls
{
    using System.Collections.Generic;
    using System.Windows.Controls;

    /// <summary>
    /// The base of a report page: its title, its date chooser and its set-up from the start's
    /// parameters.
    /// </summary>
    public class DocumentBase : UserControl
    {
        public string Title { get; set; }

        public DatePicker dateChooser;

        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}
