/*
 * Pairs a tool with the panel that edits it; neither may be null. Initialize sets up the tool with
 * the core before the panel hooks to it.
 */
using System;
using Editor.Core;

namespace MapEditor.Tools
{
    class ToolManager
    {
        public Tool Tool { get; private set; }
        public ToolControl Panel { get; set; }
        /// <summary>
        /// Reads straight from Tool, which the constructor guarantees is set.
        /// </summary>
        public string ToolName
        {
            get
            {
                return Tool.Name;
            }
        }

        public ToolManager(Tool tool, ToolControl panel)
        {
            if (panel == null || tool == null)
            {
                throw new NullReferenceException("Dude come on wtf are you doing. Ofc tool and panel has to be something :S srsly wtf");
            }

            this.Tool = tool;
            this.Panel = panel;
        }

        internal void Initialize(Core core)
        {
            Tool.Initialize(core);
            this.Panel.HookEvents(Tool); 
        }
    }
}
