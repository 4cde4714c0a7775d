/*
 * Lookup tables for marching squares, indexed by the four-bit case that MarchingSquareMapGenerator
 * computes. Bit 1 is corner (0, 0), bit 2 is (1, 0), bit 4 is (1, 1) and bit 8 is (0, 1) of a unit
 * square. Each entry gives coordinates relative to the square's origin, with 0.5 marking an edge
 * midpoint. The generator adds the square's grid position to them.
 */
namespace WellbeingMobile.Core.Common
{
    /// <summary>
    /// Shared static arrays, so writing to them changes the output of every generator.
    /// </summary>
    public static class MarchingSquaresMatrix
    {
        /// <summary>
        /// For each case, a list of segments of two points each. Cases 0 and 15 have none, and the
        /// saddle cases 5 and 10 have two. Example: case 3, with corners (0, 0) and (1, 0) on, has
        /// one segment from (1, 0.5) to (0, 0.5), splitting the square across its middle.
        /// </summary>
        public static float[][][][] Isolines = new float[][][][]{
        new float[0][ ][ ],
        new float[][][]{ 
            new float[][]{ new float[]{0.5f,0}, new float[]{0,0.5f} }
        },
        new float[][][]{ 
            new float[][]{ new float[]{0.5f,0}, new float[]{1,0.5f} }
        },
        new float[][][]{ 
            new float[][]{ new float[]{1,0.5f}, new float[]{0,0.5f} }
        },
        new float[][][]{ 
            new float[][]{ new float[]{1,0.5f}, new float[]{0.5f,1} }
        },

        //(saddle-case - which could be handled differently)
        new float[][][]{
            new float[][]{ new float[]{0.5f,0}, new float[]{1,0.5f} },
            new float[][]{ new float[]{0.5f,1}, new float[]{0,0.5f} }
        },
        
        new float[][][]{
            new float[][]{ new float[]{0.5f,0}, new float[]{0.5f,1} }
        },
        new float[][][]{
            new float[][]{ new float[]{0.5f,1}, new float[]{0,0.5f} }
        },
        new float[][][]{
            new float[][]{ new float[]{0.5f,1}, new float[]{0,0.5f} }
        },
        new float[][][]{
            new float[][]{ new float[]{0.5f,0}, new float[]{0.5f,1} }
        },
        
        //(saddle-case - which could be handled differently)
        new float[][][]{
            new float[][]{ new float[]{0,0.5f}, new float[]{0.5f,0} },
            new float[][]{ new float[]{0.5f,1}, new float[]{1,0.5f} }
            },
        
        new float[][][]{
            new float[][]{ new float[]{1,0.5f}, new float[]{0.5f,1} }
        },
        new float[][][]{
            new float[][]{ new float[]{0,0.5f}, new float[]{1,0.5f} }
        },
        new float[][][]{
            new float[][]{ new float[]{0.5f,0},new float[]{1,0.5f} }
        },
        new float[][][]{
            new float[][]{ new float[]{0.5f,0},new float[]{0,0.5f} }
        },
        new float[0][ ][ ]
    };


        /// <summary>
        /// For each case, one polygon's vertices around the on corners; new float[2] is the point
        /// (0, 0). Case 15 is the whole square and case 0 is empty. Example: case 1 gives the
        /// triangle (0, 0), (0.5, 0), (0, 0.5), cutting off that corner. Saddle cases 5 and 10 give
        /// a hexagon that joins both on corners.
        /// </summary>
        public static float[][][] Isobands = new float[][][]{
        new float[0][],
        new float[][]{//0001 - where value at right-bottom is below the band
            new float[2],
            new float[]{0.5f,0},
            new float[]{0,0.5f}
        },
        new float[][]{//0010 - where value at right-top is below the band
            new float[]{0.5f,0},
            new float[]{1,0},
            new float[]{1,0.5f}
        },
        new float[][]{//0011
            new float[2],
            new float[]{1,0},
            new float[]{1,0.5f},
            new float[]{0,0.5f}
        },
        new float[][]{//0100
            new float[]{1,0.5f},
            new float[]{1,1},
            new float[]{0.5f,1}
        },
        new float[][]{//0101 (saddle-case - which could be handled differently)
            new float[2],
            new float[]{0.5f,0},
            new float[]{1,0.5f},
            new float[]{1,1},
            new float[]{0.5f,1},
            new float[]{0,0.5f}
        },
        new float[][]{//0110
            new float[]{0.5f,0},
            new float[]{1,0},
            new float[]{1,1},
            new float[]{0.5f,1}
        },
        new float[][]{//0111
            new float[2],
            new float[]{1,0},
            new float[]{1,1},
            new float[]{0.5f,1},
            new float[]{0,0.5f}
        },
        new float[][]{//1000
            new float[]{0,0.5f},
            new float[]{0.5f,1},
            new float[]{0,1}
        },
        new float[][]{//1001
            new float[2],
            new float[]{0.5f,0},
            new float[]{0.5f,1},
            new float[]{0,1}
        },
        new float[][]{//1010 (saddle-case - which could be handled differently)
            new float[]{0,1},
            new float[]{0,0.5f},
            new float[]{0.5f,0},
            new float[]{1,0},
            new float[]{1,0.5f},
            new float[]{0.5f,1}
        },
        new float[][]{//1011
            new float[2],
            new float[]{1,0},
            new float[]{1,0.5f},
            new float[]{0.5f,1},
            new float[]{0,1}
        },
        new float[][]{//1100
            new float[]{0,0.5f},
            new float[]{1,0.5f},
            new float[]{1,1},
            new float[]{0,1}
        },
        new float[][]{//1101
            new float[2],
            new float[]{0.5f,0},
            new float[]{1,0.5f},
            new float[]{1,1},
            new float[]{0,1}
        },
        new float[][]{//1110
            new float[]{0.5f,0},
            new float[]{1,0},
            new float[]{1,1},
            new float[]{0,1},
            new float[]{0,0.5f}
        },
        new float[][]{//1111
            new float[2],
            new float[]{1,0},
            new float[]{1,1},
            new float[]{0,1}
        }
    };
    }
}
