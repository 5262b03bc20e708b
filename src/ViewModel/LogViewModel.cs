/*
 * Exposes SelectDirCommand for binding. The constructor wires it to DoSelectDir with a can-execute
 * that always returns true, so the command is never disabled.
 */
using System;
using Serilog;
using Microsoft.Win32;
using System.Windows;

namespace GarteRio.ViewModel
{
    public class LogViewModel
    {
        public Common.CommandBase SelectDirCommand { get; set; }
        
        public LogViewModel()
        {
            this.SelectDirCommand = new Common.CommandBase();
            this.SelectDirCommand.DoExcute = new Action<object>(this.DoSelectDir);
            this.SelectDirCommand.DoCanExcute = (o) => true;


        }
        
        private void DoSelectDir(object? o)
        {

        }
    }
}
