/*
 * Data for one example scroll cell: the message it shows.
 */
using System;

namespace UnityEngine.UI.Extensions.Examples
{
    public class Example01CellDto
    {
        public String Message;
    }
}
