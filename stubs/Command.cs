// Stand-in for the RootPro CAD host: its commands and their parameters, as src/cs calls them, not the real product.
// RunMacroCommand, RunningCommand, InputShape and InputInteger are the host's side: they play the user.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RootPro.RootProCAD.Command
{
    public delegate void MacroCommandCallback();

    public delegate void CommandBeginEventHandler(object sender, CommandBeginEventArgs e);

    public delegate void CommandParameterChangedEventHandler(object sender, CommandParameterChangedEventArgs e);

    public class CommandBeginEventArgs : EventArgs
    {
    }

    public class CommandParameterChangedEventArgs : EventArgs
    {
    }

    public enum ParameterItemType
    {
        Shape,
        Integer
    }

    public enum ParameterValueSaveMode
    {
        Session
    }

    public class CommandManager
    {
        private readonly Dictionary<string, MacroCommandCallback> macroCommands = new Dictionary<string, MacroCommandCallback>();
        private readonly Dictionary<string, Command> commands = new Dictionary<string, Command>();

        public Command RunningCommand { get; private set; }

        public void AddMacroCommand(string name, MacroCommandCallback callback)
        {
            this.macroCommands.Add(name, callback);
        }

        public void RemoveMacroCommand(MacroCommandCallback callback)
        {
            this.macroCommands.Remove(this.macroCommands.First(macro => macro.Value.Equals(callback)).Key);
        }

        public Command AddCommand(string name, string displayName)
        {
            Command command = new Command();
            this.commands.Add(name, command);
            return command;
        }

        public void RemoveCommand(string name)
        {
            this.commands.Remove(name);
        }

        /// <summary>
        /// 実行中のコマンドを終了し、指定したコマンドを開始します。
        /// </summary>
        public void ExecuteCommand(string name)
        {
            Command command = this.commands[name];
            this.RunningCommand?.OnEnd();
            this.RunningCommand = command;
            command.OnBegin();
        }

        public void RunMacroCommand(string name)
        {
            this.macroCommands[name]();
        }
    }

    public class Command
    {
        internal Command()
        {
        }

        public event CommandBeginEventHandler Begin;
        public event EventHandler End;
        public event CommandParameterChangedEventHandler ParameterChanged;

        public CommandParameterGroups ParameterGroups { get; } = new CommandParameterGroups();

        public ParameterItem GetParameterItemByID(int id)
        {
            return this.ParameterGroups.Select(group => group.CurrentItem).First(item => item.ID == id);
        }

        /// <summary>
        /// 図形パラメーターに図形を指定します。ShapeTypeFilter が許さない図形は受け付けません。
        /// </summary>
        public bool InputShape(int id, Shape shape)
        {
            ShapeParameterItem item = (ShapeParameterItem)this.GetParameterItemByID(id);
            if ((item.ShapeTypeFilter & (shape is LineShape ? ShapeTypeFilters.Line : ShapeTypeFilters.Circle)) == 0)
                return false;
            item.Shape = new PickedShape(shape);
            this.ParameterChanged?.Invoke(this, new CommandParameterChangedEventArgs());
            return true;
        }

        public void InputInteger(int id, int value)
        {
            ((IntegerParameterItem)this.GetParameterItemByID(id)).Value = value;
            this.ParameterChanged?.Invoke(this, new CommandParameterChangedEventArgs());
        }

        internal void OnBegin()
        {
            this.Begin?.Invoke(this, new CommandBeginEventArgs());
        }

        internal void OnEnd()
        {
            this.End?.Invoke(this, EventArgs.Empty);
        }
    }

    public class CommandParameterGroups : Collection<CommandParameterGroup>
    {
        public CommandParameterGroup Add(ParameterItemType type, int id, string name)
        {
            ParameterItem item = type == ParameterItemType.Shape ? (ParameterItem)new ShapeParameterItem() : new IntegerParameterItem();
            item.ID = id;
            CommandParameterGroup group = new CommandParameterGroup(name, item);
            this.Add(group);
            return group;
        }
    }

    public class CommandParameterGroup
    {
        internal CommandParameterGroup(string name, ParameterItem currentItem)
        {
            this.Name = name;
            this.CurrentItem = currentItem;
        }

        public string Name { get; }
        public ParameterItem CurrentItem { get; }
    }

    public abstract class ParameterItem
    {
        public int ID { get; internal set; }
        public string Description { get; set; }
        public abstract bool IsEmpty { get; }
    }

    public class ShapeParameterItem : ParameterItem
    {
        public ShapeTypeFilters ShapeTypeFilter { get; set; }
        public PickedShape Shape { get; internal set; }
        public override bool IsEmpty => this.Shape == null;

        public void SetEmpty()
        {
            this.Shape = null;
        }
    }

    /// <summary>
    /// 利用者が指定した図形です。
    /// </summary>
    public class PickedShape
    {
        internal PickedShape(Shape shape)
        {
            this.Shape = shape;
        }

        public Shape Shape { get; }
    }

    public class IntegerParameterItem : ParameterItem
    {
        private int? value;

        public int Value
        {
            get { return this.value.Value; }
            set { this.value = value; }
        }

        public ParameterValueSaveMode ValueSaveMode { get; set; }
        public override bool IsEmpty => this.value == null;
    }
}
