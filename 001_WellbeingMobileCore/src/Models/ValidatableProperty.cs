/*
 * Wraps a value with validation rules. Each change of Value reruns Validate, which updates
 * IsValid, and then calls ValueChangedListener.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace WellbeingMobile.Core.Common
{
    [ExcludeFromCodeCoverage]
    public class ValidatableProperty<T> where T : IEquatable<T>
    {
        private readonly Expression<Func<T, bool>>[] _validationExpressions;

        private T _value;

        public ValidatableProperty(T value, params Expression<Func<T, bool>>[] validationExpressions)
        {
            // Rules are stored before Value is set so that the setter's Validate can use them. If
            // the initial value equals default(T), such as an int starting at 0, the setter does
            // nothing and IsValid stays false until Validate is called.
            _validationExpressions = validationExpressions;
            Value = value;
        }

        public T Value
        {
            get
            {
                return _value;
            }

            set
            {
                // Setting an equal value neither revalidates nor notifies.
                if (Equals(_value, value) == false)
                {
                    _value = value;
                    Validate();
                    // Runs after Validate, so the listener sees the new IsValid.
                    ValueChangedListener?.Invoke();
                }
            }
        }

        public bool IsValid
        {
            get;
            private set;
        }

        public Action ValueChangedListener
        {
            get;
            set;
        }

        public Func<bool> ValidationListener
        {
            get;
            set;
        }

        /// <summary>
        /// Rules run in order and stop at the first failure. The listener runs only when all rules
        /// pass, and a null listener counts as a pass. Any exception, including one from a null
        /// rules array, marks the value invalid. Each expression is compiled anew on every call.
        /// </summary>
        public void Validate()
        {
            try
            {
                foreach (var expression in _validationExpressions)
                {
                    var func = expression.Compile();
                    var isValid = func(Value);

                    if (!isValid)
                    {
                        IsValid = false;
                        return;
                    }
                }

                if (ValidationListener?.Invoke() == false)
                {
                    IsValid = false;
                    return;
                }

                IsValid = true;
            }
            catch (Exception)
            {
                IsValid = false;
            }
        }
    }
}
