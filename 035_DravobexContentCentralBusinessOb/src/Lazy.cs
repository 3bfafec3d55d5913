using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Represents a value that is lazily initialized.
    /// </summary>
    /// <typeparam name="T">The type of object that this Lazy{T} holds</typeparam>
    public sealed class Lazy<T>
    {
        private readonly Func<T> createValue;
        /// <summary>
        /// Volatile, so a thread that sees true in the unlocked check also sees the value written
        /// before the flag was set.
        /// </summary>
        private volatile bool isValueCreated;
        private readonly object padlock = new object();
        private T value;

        /// <summary>
        /// Initializes a new instance of the <see cref="Lazy{T}"/> class. 
        /// </summary>
        /// <param name="createValue">the method to use to create the value</param>
        public Lazy(Func<T> createValue)
        {
            this.createValue = createValue;
        }

        /// <summary>
        /// Whether the value has been created.
        /// </summary>
        public bool IsValueCreated
        {
            get { return isValueCreated; }
        }

        /// <summary>
        /// Gets the lazily initialized value of the current 
        /// <see cref="Lazy{T}"/> instance.
        /// </summary>
        public T Value
        {
            get {
                if (isValueCreated) {
                    return value;
                }
                // Double-checked locking: createValue runs at most once when it succeeds. If it
                // throws, the flag stays false and the next access tries again.
                lock (padlock) {
                    if (!isValueCreated) {
                        // The value has to be assigned before the flag is set, otherwise another
                        // thread could read an unset value.
                        value = createValue();
                        isValueCreated = true;
                    }
                }
                return value;
            }
        }
    }
}
