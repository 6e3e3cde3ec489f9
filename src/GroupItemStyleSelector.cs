/*
 * Picks a group header style by the group's nesting depth, loading the styles as resources through
 * a UserControl2 instance. It also offers a reflection-based lookup of a group's parent group.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Order
{
    public class GroupItemStyleSelector : StyleSelector
    {
        public override Style SelectStyle(Object item, DependencyObject container)
        {
            Style itemstyle;

            // The item is expected to be a CollectionViewGroup.
            CollectionViewGroup group = item as CollectionViewGroup;
            DependencyObjectExtensions.GetParentObject(container);

            // A new UserControl2 is created on each call so that its FindResource can resolve the
            // two style keys.
            UserControl2 itemUsercontrol = new UserControl2();
            // A group that is not bottom level holds subgroups and gets the first-level header
            // style. A bottom-level group holds items and gets the second-level style.
            if (group.IsBottomLevel == false)
                itemstyle = itemUsercontrol.FindResource("GroupHeaderStyleFirstLevel") as Style;
            else
                itemstyle = itemUsercontrol.FindResource("GroupHeaderStyleSecondLevel") as Style;
            return itemstyle;
        }
        /// <summary>
        /// Reads the non-public Parent property through reflection.
        /// </summary>
        public CollectionViewGroup GetParent(CollectionViewGroup group)
        {
            CollectionViewGroup pGroup = null;
            try
            {
                //Use reflection to get the parent group, an internal property of the group's own type.
                pGroup = (CollectionViewGroup)group.GetType().GetProperty("Parent", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(group, null);
            }
            catch (Exception)
            {
                // A missing property or a failed cast ends up here, so callers get null rather
                // than an exception.
                return null;
            }
            return pGroup;
        }

    }

}
