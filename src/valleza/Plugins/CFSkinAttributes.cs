/*
 * Default button layout: six main buttons, six nested buttons, four global buttons, with the
 * now-playing button shown.
 */
namespace valleza.Plugins
{
    public class CFSkinAttributes
    {
        public int mainbuttoncount;
        public int nestedbuttoncount;
        public int globalbuttoncount;
        public bool nowplayingbuttonon;

        public CFSkinAttributes()
        {
            mainbuttoncount = 6;
            nestedbuttoncount = 6;
            globalbuttoncount = 4;
            nowplayingbuttonon = true;
        }
    }
}
