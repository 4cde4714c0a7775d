// Stands in for MvvmMobile's RelayCommand family (synchronous and asynchronous ICommand implementations).
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmMobile.Core.Common
{
    public sealed class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Predicate<T> _canExecute;

        public RelayCommand(Action<T> execute, Predicate<T> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter = default) => _canExecute == null || _canExecute(parameter);

        public void Execute(T parameter = default)
        {
            if (CanExecute(parameter))
            {
                _execute(parameter);
            }
        }

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter == null ? default : (T)parameter);

        void ICommand.Execute(object parameter) => Execute(parameter == null ? default : (T)parameter);
    }

    public sealed class RelayCommand : ICommand
    {
        private readonly RelayCommand<object> _command;

        public RelayCommand(Action execute)
        {
            _command = new RelayCommand<object>(_ => execute());
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            _command = new RelayCommand<object>(execute, canExecute);
        }

        public event EventHandler CanExecuteChanged
        {
            add => _command.CanExecuteChanged += value;
            remove => _command.CanExecuteChanged -= value;
        }

        public bool CanExecute(object parameter = null) => _command.CanExecute(parameter);

        public void Execute(object parameter = null) => _command.Execute(parameter);
    }

    /// <summary>
    /// Execute returns the running task. Unless concurrency is enabled, an Execute that arrives
    /// while an earlier one still runs is ignored and gets a completed task.
    /// </summary>
    public sealed class RelayCommandAsync<T> : ICommand
    {
        private readonly Func<T, Task> _execute;
        private readonly Predicate<T> _canExecute;
        private readonly bool _enableConcurrency;
        private int _running;

        public RelayCommandAsync(Func<T, Task> execute, Predicate<T> canExecute = null)
            : this(execute, canExecute, false)
        {
        }

        internal RelayCommandAsync(Func<T, Task> execute, Predicate<T> canExecute, bool enableConcurrency)
        {
            _execute = execute;
            _canExecute = canExecute;
            _enableConcurrency = enableConcurrency;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter = default) => _canExecute == null || _canExecute(parameter);

        public Task Execute(T parameter = default)
        {
            if (!CanExecute(parameter))
            {
                return Task.CompletedTask;
            }

            if (_enableConcurrency)
            {
                return _execute(parameter);
            }

            if (Interlocked.CompareExchange(ref _running, 1, 0) != 0)
            {
                return Task.CompletedTask;
            }

            return RunExclusive(parameter);
        }

        // The command is free again the moment its work ends, on the thread that ends it (not later
        // on another thread, where a quick second tap would still find it running).
        private Task RunExclusive(T parameter)
        {
            Task task;
            try
            {
                task = _execute(parameter);
            }
            catch (Exception e)
            {
                Volatile.Write(ref _running, 0);
                return Task.FromException(e);
            }

            task.ContinueWith(_ => Volatile.Write(ref _running, 0), TaskContinuationOptions.ExecuteSynchronously);
            return task;
        }

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter == null ? default : (T)parameter);

        void ICommand.Execute(object parameter) => Execute(parameter == null ? default : (T)parameter);
    }

    public sealed class RelayCommandAsync : ICommand
    {
        private readonly RelayCommandAsync<object> _command;

        public RelayCommandAsync(Func<Task> execute, bool enableConcurrency = false)
        {
            _command = new RelayCommandAsync<object>(_ => execute(), null, enableConcurrency);
        }

        public RelayCommandAsync(Func<object, Task> execute, Predicate<object> canExecute = null, bool enableConcurrency = false)
        {
            _command = new RelayCommandAsync<object>(execute, canExecute, enableConcurrency);
        }

        public event EventHandler CanExecuteChanged
        {
            add => _command.CanExecuteChanged += value;
            remove => _command.CanExecuteChanged -= value;
        }

        public bool CanExecute(object parameter = null) => _command.CanExecute(parameter);

        public Task Execute(object parameter = null) => _command.Execute(parameter);

        void ICommand.Execute(object parameter) => Execute(parameter);
    }
}
