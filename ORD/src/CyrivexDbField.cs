/*
 * Holds one named field value and tracks whether it has changed since construction.
 */
using System;

[Serializable]
public class CyrivexDbField
{

    private string _Name;
    public string Name
    {
        get { return _Name; }
        set { _Name = value; }
    }

    private object _Value;

    public object Value
    {
        get{
            // Only for names starting with Ds is a null value read back as an empty string; DBNull
            // is returned unchanged.
            if(_Name.StartsWith("Ds") && _Value==null)
                return "";
            else
                return _Value ;
        }
        set {

            // Once dirty, a field stays dirty even if it is set back to its old value. Null and
            // DBNull count as the same empty state; otherwise Equals decides. Replacing a boxed
            // int 5 with a long 5 marks the field dirty, because Int32.Equals rejects a long.
            if (!_IsDirty)
            {
                if (_Value == null || ReferenceEquals(_Value, DBNull.Value))
                    _IsDirty = value != null && !ReferenceEquals(value, DBNull.Value);
                else
                    _IsDirty = value == null || ReferenceEquals(value, DBNull.Value) || !_Value.Equals(value);
            }

            _Value = value;


        }
    }


    private bool _IsDirty;

    public bool IsDirty
    {
        get { return _IsDirty; }
    }


    public CyrivexDbField(string name, object value)
    {
        this._Name = name;
        // The initial value never counts as a change.
        this._Value = value;
        this._IsDirty = false;
    }


    public override string ToString()
    {
        if (_Value != null)
            return _Value.ToString();
        else
            return "";

    }
}
