/*
 * Base class implementing INotifyPropertyChanged, with a protected helper that raises
 * PropertyChanged for one property name.
 */
using System.ComponentModel;

namespace Ixrodor {
    // 設定やビューモデルの基底: プロパティの変更をバインディングへ通知する
    public abstract class NotifyPropertyChangedImpl : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string propertyName) {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null reference.
            var handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
