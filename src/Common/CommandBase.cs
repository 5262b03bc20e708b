/*
 * Adapts two delegates to ICommand: CanExecute returns DoCanExcute's answer, or false when no
 * delegate is set, and Execute calls DoExcute if one is set and otherwise does nothing.
 */
using System;

namespace GarteRio.Common
{
    public class CommandBase : System.Windows.Input.ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return DoCanExcute?.Invoke(parameter) ?? false;
        }

        public void Execute(object parameter)
        {
            DoExcute?.Invoke(parameter);
        }
        //要执行的方法  
        public Action<object> DoExcute { get; set; }
        //可执行判断  
        public Func<object, bool> DoCanExcute { get; set; }
        //声明构造函数  
        public CommandBase()
        {
        }
    }
}
