/*
 * A pooled matching context: its id plus an acquisition time that marks it free while left at
 * default(DateTime). Acquire stamps the current time and Release clears it.
 */
using System;

namespace ServerModel
{
    public class GriauleContext
    {
        public int id { get; set; }

        public DateTime acquistionTime { get; set; }

        public bool isAvailable {
            get {
                return acquistionTime.Equals(default(DateTime));
            } }

        public int Acquire()
        {
            acquistionTime = DateTime.Now;
            return id;
        }

        public void Release()
        {
            acquistionTime = default(DateTime);
        }
    }
}
