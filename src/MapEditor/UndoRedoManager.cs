/*
 * Keeps undo history as two stacks of commands. Do runs an action at once and records it with its
 * inverse on the undo stack, clearing the redo stack. Undo runs the top command's inverse and
 * moves it to the redo stack, and Redo does the reverse. Every stack change goes through change,
 * which raises CanUndoChange or CanRedoChange only when that stack turns empty or non-empty, so
 * listeners such as menu items can follow.
 */
using System;
using System.Collections.Generic;

namespace mapEditor
{
    /// <summary>
    /// 元に戻す・やり直しの履歴。Do で処理を実行し、その処理と元に戻す処理を組で記録する。
    /// </summary>
    public class UndoRedoManager
    {
        /// <summary>
        /// 処理と元に戻す処理の組。
        /// </summary>
        private class Command : ICommand
        {
            /// <summary>
            /// Plain Delegate plus DynamicInvoke: arguments are matched only at run time, so a
            /// wrong count or type fails on invocation, not at build time.
            /// </summary>
            private Delegate doAction, undoAction;
            private object[] doArgs, undoArgs;

            public Command(Delegate sDoAction, object[] sDoArgs, Delegate sUndoAction, object[] sUndoArgs)
            {
                doAction = sDoAction;
                doArgs = sDoArgs;
                undoAction = sUndoAction;
                undoArgs = sUndoArgs;
            }

            public void Do() { doAction.DynamicInvoke(doArgs); }
            public void Undo() { undoAction.DynamicInvoke(undoArgs); }
            /// <summary>
            /// Redo reruns the original action with its original arguments.
            /// </summary>
            public void Redo() { Do(); }
        }

        private Stack<ICommand> undoStack = new Stack<ICommand>();
        private Stack<ICommand> redoStack = new Stack<ICommand>();

        public event EventHandler CanUndoChange;
        public event EventHandler CanRedoChange;

        public bool CanUndo { get { return undoStack.Count > 0; } }
        public bool CanRedo { get { return redoStack.Count > 0; } }

        public void Do(Delegate doAction, object[] doArgs, Delegate undoAction, object[] undoArgs)
        {
            ICommand cmd = new Command(doAction, doArgs, undoAction, undoArgs);
            // The action runs before anything is recorded, so an exception from it leaves both
            // stacks unchanged.
            cmd.Do();
            // A new action discards the redo branch, because those commands were recorded against
            // a state that no longer exists.
            change(() => { undoStack.Push(cmd); redoStack.Clear(); });
        }

        public void Undo()
        {
            if (!CanUndo) return;
            // Peek rather than Pop: the command leaves the undo stack only after its Undo returns,
            // so an exception keeps the history as it was.
            ICommand cmd = undoStack.Peek();
            cmd.Undo();
            change(() => redoStack.Push(undoStack.Pop()));
        }

        public void Redo()
        {
            if (!CanRedo) return;
            // Same order as Undo: the command moves stacks only after it has run.
            ICommand cmd = redoStack.Peek();
            cmd.Redo();
            change(() => undoStack.Push(redoStack.Pop()));
        }

        public void deleteHistory()
        {
            // Events fire only for a stack that held commands.
            change(() => { undoStack.Clear(); redoStack.Clear(); });
        }

        /// <summary>
        /// 履歴を変え、CanUndo・CanRedo が変わったらイベントを起こす。
        /// </summary>
        private void change(Action action)
        {
            // Snapshot taken before the change so that only real flips raise events.
            bool canUndo = CanUndo, canRedo = CanRedo;
            action();
            if (canUndo != CanUndo && CanUndoChange != null) CanUndoChange(this, EventArgs.Empty);
            if (canRedo != CanRedo && CanRedoChange != null) CanRedoChange(this, EventArgs.Empty);
        }
    }
}
