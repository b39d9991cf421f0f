using System;
using System.Windows;
using System.Windows.Controls;

namespace VisualApplicationFramework.Controls.CustomControl.CustomDateColums
{
    /// <summary>
    /// Builds a DataTemplate from code: each time the template is applied, the factory runs and its
    /// result becomes the content.
    /// </summary>
    public static class TemplateGenerator
    {
        public static DataTemplate CreateDataTemplate(Func<object> factory)
        {
            var frameworkElementFactory = new FrameworkElementFactory(typeof(FactoryContent));
            frameworkElementFactory.SetValue(FactoryContent.FactoryProperty, factory);
            return new DataTemplate { VisualTree = frameworkElementFactory };
        }

        /// <summary>
        /// The template sets Factory on every new instance, and the instance shows what it returns.
        /// </summary>
        private class FactoryContent : ContentControl
        {
            public static readonly DependencyProperty FactoryProperty = DependencyProperty.Register(
                "Factory", typeof(Func<object>), typeof(FactoryContent),
                new PropertyMetadata(null, (d, e) => ((FactoryContent)d).Content = ((Func<object>)e.NewValue)?.Invoke()));
        }
    }
}
