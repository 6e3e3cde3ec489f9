/*
 * Turns bound codes, numbers, strings and flags into brushes, button styles, images and decimals
 * for WPF bindings, with one IValueConverter per class. BackgroundColorConverter and
 * ForegroundColorConverter first pick a branch from the string ConverterParameter. They then map
 * the bound integer or number to a named resource looked up through I4Framework.Func.GetResource.
 * ExpanderImageConverter maps a bool to one of two image files, and StringToNumberConverter parses
 * text to a decimal. Each ConvertBack throws NotImplementedException, so these converters work
 * only in OneWay bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using CommonControl;
using System.Windows.Media.Animation;
using type_def = CommonControl.CommonDatatype.type_def;

namespace Order.Converter
{
    /// <summary>
    /// 功能:數值轉換介面-在Binding時轉換資料
    /// </summary>
    class BackgroundColorConverter : IValueConverter
    {
        /// <summary>
        /// Parameters "1" and "3" share the background-brush table. Parameter "2" returns a Style
        /// instead of a brush. Any other parameter, including a missing one, falls to the highlight
        /// brushes. The result type depends on the parameter, so with "2" the target property must
        /// accept a Style.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        { 
            // The bound value must be a boxed int. A null or any other boxed type throws here
            // before any branch runs.
            int param = (int)value;
            // A null parameter casts without error and ends up in the final else branch.
            string kind = (string)parameter;
            if (kind == "1" || kind == "3")
            {
                // Codes outside the five listed Color values fall back to the same par brush as
                // Color.None. If a resource is not a SolidColorBrush, the as cast hands the
                // binding null.
                if (param == (int)Color.None)
                    return (I4Framework.Func.GetResource("OM_BG_Par") as SolidColorBrush);
                else if (param == (int)Color.Up)
                    return (I4Framework.Func.GetResource("OM_BG_Up") as SolidColorBrush);
                else if (param == (int)Color.Down)
                    return (I4Framework.Func.GetResource("OM_BG_Down") as SolidColorBrush);
                else if (param == (int)Color.UpperLimit)
                    return (I4Framework.Func.GetResource("OM_BG_UpperLimit") as SolidColorBrush);
                else if (param == (int)Color.LowerLimit)
                    return (I4Framework.Func.GetResource("OM_BG_LowerLimit") as SolidColorBrush);
                else
                    return (I4Framework.Func.GetResource("OM_BG_Par") as SolidColorBrush);
            }
            else if (kind == "2")
            {
                // Uses the same five-way mapping as above, but returns button styles. A resource
                // that is not a Style becomes null through the as cast.
                if (param == (int)Color.None)
                    return (I4Framework.Func.GetResource("OrderManager_ButtonStyle_Par") as Style);
                else if (param == (int)Color.Up)
                    return (I4Framework.Func.GetResource("OrderManager_ButtonStyle_Up") as Style);
                else if (param == (int)Color.Down)
                    return (I4Framework.Func.GetResource("OrderManager_ButtonStyle_Down") as Style);
                else if (param == (int)Color.UpperLimit)
                    return (I4Framework.Func.GetResource("OrderManager_ButtonStyle_UpperLimit") as Style);
                else if (param == (int)Color.LowerLimit)
                    return (I4Framework.Func.GetResource("OrderManager_ButtonStyle_LowerLimit") as Style);
                else
                    return (I4Framework.Func.GetResource("OrderManager_ButtonStyle_Par") as Style);
            }
            else
            {
                // Only the two limit codes get their own highlight brush here. None, Up, Down and
                // every other code share the plain highlight brush.
                if (param == (int)Color.UpperLimit)
                    return (I4Framework.Func.GetResource("OM_BG_UpperLimit_Highlight") as SolidColorBrush);
                else if (param == (int)Color.LowerLimit)
                    return (I4Framework.Func.GetResource("OM_BG_LowerLimit_Highlight") as SolidColorBrush);
                else
                    return (I4Framework.Func.GetResource("OM_BG_Highlight") as SolidColorBrush);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 功能:數值轉換介面-在Binding時轉換資料
    /// </summary>
    class ExpanderImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // True selects collapse.png and false selects expand.png. A null or non-bool value
            // throws on this unboxing.
            bool param = (bool)value;
            if (param == true)
            {
                // The path is built by plain string concatenation onto
                // I4Framework.Prop.AppDictionariesRPath, so that prefix must end with a separator
                // for the image path to resolve.
                return I4Framework.Func.GetImageFromFile(this, I4Framework.Prop.AppDictionariesRPath + "Images/collapse.png", System.Drawing.Imaging.ImageFormat.Png, true);
            }
            else
            {
                return I4Framework.Func.GetImageFromFile(this, I4Framework.Prop.AppDictionariesRPath + "Images/expand.png", System.Drawing.Imaging.ImageFormat.Png, true);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

    /// <summary>
    /// 功能:數值轉換介面-在Binding時轉換資料
    /// </summary>
    class ForegroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Parameter "5" is checked first because it is the only branch that does not need the
            // value to be an int.
            string kind = (string)parameter;
            if (kind == "5")
            {
                decimal result = 0;
                // The value is read through ToString and parsed with the current culture, so
                // strings and numbers both work. For example, "-12.5" gives -12.5 and the Down
                // brush, and "abc" fails the parse and yields the par brush. A null value throws
                // on ToString.
                if (decimal.TryParse(value.ToString(), out result))
                {
                    if (result > 0)
                        return (I4Framework.Func.GetResource("OM_FG_Up") as SolidColorBrush);
                    else if (result < 0)
                        return (I4Framework.Func.GetResource("OM_FG_Down") as SolidColorBrush);
                    else
                        return (I4Framework.Func.GetResource("OM_FG_Par") as SolidColorBrush);
                }
                else
                    return (I4Framework.Func.GetResource("OM_FG_Par") as SolidColorBrush);
            }

            // Every branch below needs a boxed int, so kinds "1", "3", "4" and the default branch
            // throw here for non-int values.
            int param = (int)value;
            if (kind == "1")
            {
                if (param == (int)Color.None)
                    return (I4Framework.Func.GetResource("OM_FG_Par") as SolidColorBrush);
                else if (param == (int)Color.Up)
                    return (I4Framework.Func.GetResource("OM_FG_Up") as SolidColorBrush);
                else if (param == (int)Color.Down)
                    return (I4Framework.Func.GetResource("OM_FG_Down") as SolidColorBrush);
                else if (param == (int)Color.UpperLimit)
                    return (I4Framework.Func.GetResource("OM_FG_UpperLimit") as SolidColorBrush);
                else if (param == (int)Color.LowerLimit)
                    return (I4Framework.Func.GetResource("OM_FG_LowerLimit") as SolidColorBrush);
                else
                    return (I4Framework.Func.GetResource("OM_FG_Par") as SolidColorBrush);    
            }
            else if (kind == "3")
            {
                // Kind "3" maps DefConst side codes rather than Color values. Buy and Sell get
                // their own brushes, and Null and unknown codes get the par brush.
                if (param == (int)DefConst.Null)
                    return (I4Framework.Func.GetResource("OM_FG_Par") as SolidColorBrush);
                else if (param == (int)DefConst.Buy)
                {
                    I4Framework.Func.GetResource("OM_FG_Buy");
                    return (I4Framework.Func.GetResource("OM_FG_Buy") as SolidColorBrush);
                }
                else if (param == (int)DefConst.Sell)
                    return (I4Framework.Func.GetResource("OM_FG_Sell") as SolidColorBrush);
                else
                    return (I4Framework.Func.GetResource("OM_FG_Par") as SolidColorBrush);
            }
            else if (kind == "4")
            {
                // Kind "4" builds brushes from fixed color strings through a new BrushConverter on
                // each call, so these colors do not come from the resource dictionaries.
                if (param == (int)type_def.E_ORD_TYPE.E_O_TYPE_0) //PlaceOrder
                    return (SolidColorBrush)new BrushConverter().ConvertFromString("#ffff0000");
                else if (param == (int)type_def.E_ORD_TYPE.E_O_TYPE_1) //DeleteOrder
                    return (SolidColorBrush)new BrushConverter().ConvertFromString("#ff008000");
                else if (param == (int)type_def.E_ORD_TYPE.E_O_TYPE_2) //ChangeOrder
                    return (SolidColorBrush)new BrushConverter().ConvertFromString("#ff1E90FF");
                else //Normal
                    return (SolidColorBrush)new BrushConverter().ConvertFromString("#000000");
            }  
            else
            {
                // Default branch, used for any other parameter or none. Up and Down get highlight
                // variants, and all other codes get the plain highlight brush.
                if (param == (int)Color.Up)
                    return (I4Framework.Func.GetResource("OM_FG_Up_Highlight") as SolidColorBrush);
                else if (param == (int)Color.Down)
                    return (I4Framework.Func.GetResource("OM_FG_Down_Highlight") as SolidColorBrush);
                else
                    return (I4Framework.Func.GetResource("OM_FG_Highlight") as SolidColorBrush);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 功能:數值轉換介面-在Binding時轉換資料
    /// </summary>
    class StringToNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Percent signs are stripped before parsing, so "12.5%" becomes 12.5. A null value
            // throws on ToString.
            string str = value.ToString().Replace("%", "");
            Decimal dTmp = 0;
            // The success flag is not checked. On failure TryParse leaves dTmp at 0, so unparsable
            // text converts to 0. Parsing uses the current culture, not the culture argument.
            Decimal.TryParse(str, out dTmp);
            return dTmp;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
