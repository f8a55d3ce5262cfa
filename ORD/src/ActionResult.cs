/*
 * Carries an operation's result value together with a list of error messages; the list is created
 * on first access, so reading it never gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public struct ActionResult<T>
{
    public T Value { get; set; }

    List<string> _errors;
    public List<string> Errors
    {
        get
        {
            if (_errors == null)
                _errors = new List<string>();

            return _errors;
        }
    }

    public string GetErrorText()
    {
        // Joins the messages with newlines; with no errors the result is an empty string.
        return string.Join("\n", Errors);
    }

    public string GetErrorText(string separator)
    {
        return string.Join(separator, Errors);
    }

    public static ActionResult<T> Empty = new ActionResult<T>(default(T));

    /// <summary>
    /// Chaining to this() assigns every struct field before the auto-property is set.
    /// </summary>
    public ActionResult(T value)
        : this()
    {
        this.Value = value;
    }

    public ActionResult(T value, List<string> errors)
        : this(value)
    {
        // A null list is ignored; otherwise its messages are copied into this result's own list.
        if (errors != null)
            Errors.AddRange(errors);
    }
}
