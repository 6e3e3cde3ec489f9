// Stand-in for Xceed.Wpf.Toolkit (the Extended WPF Toolkit), which the package registry here
// doesn't serve. Only what the module's windows use: IntegerUpDown, ButtonSpinner and its Spin
// event, under the toolkit's XAML namespace.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public enum SpinDirection { Increase, Decrease }

    public class SpinEventArgs : RoutedEventArgs
    {
        public SpinEventArgs(SpinDirection direction)
        {
            Direction = direction;
        }

        public SpinDirection Direction { get; private set; }
    }

    /// <summary>
    /// Shows its content with an up and a down button beside it; each click raises Spin.
    /// </summary>
    public class ButtonSpinner : ContentControl
    {
        private const string TemplateXaml =
            "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' TargetType='ContentControl'>" +
            "<DockPanel><UniformGrid DockPanel.Dock='Right' Columns='1'>" +
            "<RepeatButton x:Name='PART_IncreaseButton' Content='&#x25B2;' FontSize='7' Padding='3,0'/>" +
            "<RepeatButton x:Name='PART_DecreaseButton' Content='&#x25BC;' FontSize='7' Padding='3,0'/>" +
            "</UniformGrid><ContentPresenter VerticalAlignment='Center'/></DockPanel></ControlTemplate>";

        public event EventHandler<SpinEventArgs> Spin;

        public ButtonSpinner()
        {
            Template = (ControlTemplate)XamlReader.Parse(TemplateXaml);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ((ButtonBase)GetTemplateChild("PART_IncreaseButton")).Click += (s, e) => OnSpin(SpinDirection.Increase);
            ((ButtonBase)GetTemplateChild("PART_DecreaseButton")).Click += (s, e) => OnSpin(SpinDirection.Decrease);
        }

        protected virtual void OnSpin(SpinDirection direction)
        {
            if (Spin != null)
            {
                Spin(this, new SpinEventArgs(direction));
            }
        }
    }

    /// <summary>
    /// A whole-number box: a text box in a ButtonSpinner whose buttons step Value by Increment,
    /// not below Minimum. Typed text becomes Value on Enter or when the box loses focus; an
    /// empty box makes Value null. Minimum defaults to int.MinValue, as in the toolkit.
    /// </summary>
    public class IntegerUpDown : ContentControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int?), typeof(IntegerUpDown), new PropertyMetadata(int.MinValue));
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(int?), typeof(IntegerUpDown), new PropertyMetadata(1));
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<object>), typeof(IntegerUpDown));

        private readonly TextBox textBox = new TextBox { BorderThickness = new Thickness(0) };

        public IntegerUpDown()
        {
            ButtonSpinner spinner = new ButtonSpinner { Content = textBox };
            spinner.Spin += (s, e) => Step(e.Direction == SpinDirection.Increase ? 1 : -1);
            textBox.LostFocus += (s, e) => Commit();
            textBox.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    Commit();
                }
            };
            Content = spinner;
        }

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int? Minimum
        {
            get { return (int?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int? Increment
        {
            get { return (int?)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private void Step(int sign)
        {
            int next = (Value ?? 0) + sign * (Increment ?? 1);
            Value = Minimum.HasValue && next < Minimum.Value ? Minimum : next;
        }

        /// <summary>
        /// Text that is not a whole number, or is below Minimum, is put back to the current Value.
        /// </summary>
        private void Commit()
        {
            int typed;
            if (textBox.Text == "")
            {
                Value = null;
            }
            else if (int.TryParse(textBox.Text, out typed) && !(Minimum.HasValue && typed < Minimum.Value))
            {
                Value = typed;
            }
            else
            {
                textBox.Text = Convert.ToString(Value);
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntegerUpDown box = (IntegerUpDown)d;
            box.textBox.Text = Convert.ToString(e.NewValue);
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
    }
}
