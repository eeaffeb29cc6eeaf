/*
 * Keeps a typed list of DialogButton entries, each wrapping a Windows Forms Button, and tells a
 * DialogButtonManager which buttons belong to it. Adding or removing through the collection calls
 * the manager's AddButton or RemoveButton. A DialogButton whose Button property is reassigned
 * reports the swap back through its owner collection. A type converter lets the designer serialize
 * each entry as a call to the parameterless constructor.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace Nordanix.Controls
{
  public class DialogButtonCollection : System.Collections.CollectionBase
  {
    /// <summary>
    /// The manager given at construction; adds, removes and button swaps are forwarded to it.
    /// </summary>
    private DialogButtonManager owner;
    public DialogButtonCollection( DialogButtonManager owner )
    {
      this.owner = owner;
    }

    public DialogButton this[int index] {
      get {
        return (DialogButton) InnerList[index];
      }
      set {
        InnerList[index] = value;
      }
    }

    public void AddRange( DialogButton[] buttons )
    {
      foreach ( DialogButton button in buttons )
        Add( button );
    }

    /// <summary>
    /// Null is rejected before the manager is told. The entry goes straight into InnerList, which
    /// skips the OnInsert hook, so the manager is notified here instead.
    /// </summary>
    public int Add( DialogButton button )
    {
      if ( button == null ) { throw new ArgumentNullException("button"); }
      owner.AddButton( button.Button );
      return InnerList.Add( button );
    }

    public int Add( Button button )
    {
      return Add( new DialogButton(button) );
    }

    /// <summary>
    /// Looks the entry up by its wrapped Button; a button that is not in the list is ignored.
    /// </summary>
    public void Remove( Button button )
    {
      int index = IndexOf( button );
      if ( index >= 0 ) {
        owner.RemoveButton( button );
        RemoveAt( index );
      }
    }

    public void Remove( DialogButton button )
    {
      owner.RemoveButton( button.Button );
      InnerList.Remove( button );
    }

    /// <summary>
    /// Linear search comparing each entry's wrapped Button by reference; returns -1 when none
    /// matches, including when the list is empty.
    /// </summary>
    public int IndexOf( Button button )
    {
      int index = 0;
      foreach ( DialogButton b in InnerList ) {
        if ( b.Button == button )
          return index;
        index++;
      }

      return -1;
    }

    public int IndexOf( DialogButton button )
    {
      return InnerList.IndexOf( button );
    }

    /// <summary>
    /// Runs for inserts made through the IList interface of CollectionBase. It links the entry back
    /// to this collection so later Button changes reach the manager; values that are not
    /// DialogButton pass through without notifying anyone.
    /// </summary>
    protected override void OnInsert( int index, object value )
    {
      DialogButton db = value as DialogButton;
      if ( db != null ) {
        db.owner = this;
        owner.AddButton( db.Button );
      }
      base.OnInsert( index, value );
    }

    /// <summary>
    /// Clears the back link so a detached entry no longer reports Button changes to this
    /// collection.
    /// </summary>
    protected override void OnRemove( int index, object value )
    {
      DialogButton db = value as DialogButton;
      if ( db != null ) {
        db.owner = null;
        owner.RemoveButton( db.Button );
      }
      base.OnRemove( index, value );
    }

    /// <summary>
    /// The old button is removed from the manager before the new one is added.
    /// </summary>
    internal void ButtonChanged( Button oldButton, Button newButton )
    {
      owner.RemoveButton( oldButton );
      owner.AddButton( newButton );
    }


  }



  [TypeConverter(typeof(DialogButtonConverter))]
  public class DialogButton
  {
    private Button _Button;
    internal DialogButtonCollection owner;

    public DialogButton()
    {
      _Button = null;
    }

    public DialogButton( Button button )
    {
      _Button = button;
    }

    /// <summary>
    /// Assigning the same button does nothing; otherwise the old value is kept so the owner can be
    /// told which button to drop.
    /// </summary>
    public Button Button {
      get {
        return _Button;
      }
      set {
        if ( value != _Button ) {
          Button oldButton = _Button;
          _Button = value;
          OnButtonChanged( oldButton, value );
        }
      }
    }

    protected virtual void OnButtonChanged( Button oldButton, Button newButton )
    {
      if ( owner != null )
        owner.ButtonChanged( oldButton, newButton );
    }




  }


  internal class DialogButtonConverter : TypeConverter
  {
    public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
    {
      if ( destinationType == typeof(InstanceDescriptor) )
        return true;

        return base.CanConvertTo (context, destinationType);
    }

    /// <summary>
    /// Returns a descriptor for the parameterless constructor with isComplete set to false, so the
    /// serializer still has to write the entry's remaining properties, such as Button.
    /// </summary>
    public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if ( destinationType == typeof(InstanceDescriptor) ) {
        ConstructorInfo ci = typeof(DialogButton).GetConstructor( new Type[0] );
        try {
          return new InstanceDescriptor( ci, new object[0], false );
        } catch (Exception e) {
          MessageBox.Show( e.ToString() );
        }
      }
      return base.ConvertTo (context, culture, value, destinationType);
    }





  }

}
