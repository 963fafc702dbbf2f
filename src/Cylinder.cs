/*
 * Declares an empty class whose only constructor takes no arguments and does nothing.
 */
namespace Pelberia {
    class Cylinder {
        public Cylinder () {   
        }
    }
}
