/*
 * Event data carrying one value of type T, set only by the constructor.
 */
using System;

namespace VisualApplicationFramework.Controls.CustomControl {
    public class DataItemEventArgs<T>  : EventArgs {
        public T Data { get; private set; }

        public DataItemEventArgs(T data) {
            Data = data;
        }
    }
}
