using System;
using System.Globalization;
using System.Windows.Input;

namespace QualaTix.Common
{
    /// <summary>
    /// View의 Command를 ViewModel의 Action으로 전달하는 ICommand 구현입니다. 항상 실행할 수 있습니다.
    /// </summary>
    /// <typeparam name="T">CommandParameter 형식</typeparam>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        /// <summary>
        /// Never raised, because CanExecute always returns true.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// A parameter of another type (XAML passes "30" to a RelayCommand&lt;int&gt;) is converted;
        /// null gives default(T).
        /// </summary>
        public void Execute(object parameter)
        {
            if (parameter == null || parameter is T)
            {
                execute(parameter == null ? default(T) : (T)parameter);
            }
            else
            {
                // "30" with T as int gives 30 under the invariant culture. A string that is not a
                // number throws FormatException out of Execute.
                execute((T)System.Convert.ChangeType(parameter, typeof(T), CultureInfo.InvariantCulture));
            }
        }
    }
}
