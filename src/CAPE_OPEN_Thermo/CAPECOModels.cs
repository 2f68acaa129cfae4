/*
 * Declares a delegate for handlers that take a sender object and plain EventArgs.
 */
using System;

namespace CAPE_OPEN_Thermo {
    public delegate void ServicesChangedEventHandler(object sender, EventArgs e);
}
