/*
 * Last page after a failed update: a fixed message and one button that only raises the Next event,
 * leaving the reaction to its subscriber.
 */
using System;

namespace KWL_Update
{
    public class ErrorPanel : PanelBase
    {
        public ErrorPanel()
        {
            AddLabel("Das Update konnte nicht durchgeführt werden.\n\nMit \"Beenden\" wird das Programm geschlossen.", 20, 20, 540, 80);
            AddButton("Beenden", 0, delegate { SelectionNext(); });
        }

        public void CreateView()
        {
        }
    }
}
