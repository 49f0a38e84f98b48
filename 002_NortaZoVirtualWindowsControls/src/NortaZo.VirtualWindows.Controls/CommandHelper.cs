/*
 * Runs the command of any ICommandSource: nothing happens when Command is null. A routed command
 * is raised on CommandTarget, or on the source itself when CommandTarget is unset. Any command
 * runs only if CanExecute returns true for the current CommandParameter.
 */
using System.Windows;
using System.Windows.Input;

namespace NortaZo.VirtualWindows.Controls.Tools
{
    public static class CommandHelper
    {
        public static void ExecuteCommandSource(ICommandSource commandSource)
        {
            ICommand command = commandSource.Command;

            if (command != null)
            {
                object commandParameter = commandSource.CommandParameter;
                IInputElement commandTarget = commandSource.CommandTarget;

                RoutedCommand routedCommand = command as RoutedCommand;

                if (routedCommand != null)
                {
                    // If the source is not an IInputElement, the target stays null and the routed
                    // command starts from the focused element.
                    if (commandTarget == null)
                    {
                        commandTarget = commandSource as IInputElement;
                    }

                    if (routedCommand.CanExecute(commandParameter, commandTarget))
                    {
                        routedCommand.Execute(commandParameter, commandTarget);
                    }
                }
                else
                {
                    if (command.CanExecute(commandParameter))
                    {
                        command.Execute(commandParameter);
                    }
                }
            }
        }
    }
}
