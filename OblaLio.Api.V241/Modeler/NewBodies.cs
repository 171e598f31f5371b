/*
 * Keeps a shared static list of newly created solid bodies; DeleteUnusedBodies disposes each live
 * one that has no nominal body, then empties the list.
 */
using System.Collections.Generic;
using OblaLio.Modeler;

namespace OblaLio.Api.V241.Modeler
{
    static class NewBodies
    {
        static readonly List<ISolidBody> newBodies = new List<ISolidBody>();

        public static void Add(ISolidBody body)
        {
            newBodies.Add(body);
        }

        public static void AddRange(IEnumerable<ISolidBody> bodies)
        {
            newBodies.AddRange(bodies);
        }

        public static void DeleteUnusedBodies()
        {
            if (newBodies.Count == 0) return;
            foreach (var b in newBodies)
            {
                // Null entries and bodies already deleted are skipped.
                if (b != null && !b.IsDeleted)
                {
                    if (NominalBodyHelper.GetNominalBody(b) == null)
                    {
                        b.Dispose();
                    }
                }
            }
            // Kept bodies are also dropped from the list, so a later call sees only bodies added
            // after this one.
            newBodies.Clear();
        }
    }
}
