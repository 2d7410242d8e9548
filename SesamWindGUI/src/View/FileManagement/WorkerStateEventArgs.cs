/*
 * Defines an event handler delegate taking a sender and plain EventArgs.
 */
using System;

namespace SesamWindGUI.View.FileManagement
{
    public delegate void WorkerStateHandler(object sender, EventArgs e);
}
