/*
 * Adds two bindable dependency properties to SelectableButton, Index (default 0) and IsLast
 * (default false), so that XAML can set, bind or style them per button; the class itself does
 * nothing with either value.
 */
using System;
using System.Windows;
using SystemCommon.SysControl;

namespace Plugin_HardwareShop.Control
{
    public class HardwareButton : SelectableButton
    {
        /// <summary>
        /// Registered with plain PropertyMetadata, so changes trigger no callback or coercion here.
        /// </summary>
        public static readonly DependencyProperty IndexProperty =
             DependencyProperty.Register(
             "Index",
             typeof(int), typeof(HardwareButton),
             new PropertyMetadata(0));

        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }

        public static readonly DependencyProperty IsLastProperty =
           DependencyProperty.Register(
           "IsLast",
           typeof(bool), typeof(HardwareButton),
           new PropertyMetadata(false));

        public bool IsLast
        {
            get { return (bool)GetValue(IsLastProperty); }
            set { SetValue(IsLastProperty, value); }
        }
    }
}
