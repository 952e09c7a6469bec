/*
 * Copies a rectangular block of bytes, one per cell, out of a flat row-major atlas array into a
 * flat project array. Callers give the block's top-left corner as a column and a row counted from
 * the top. The reader converts that row to a bottom-based row before copying. The mirrored variant
 * reads the same rows but walks each row right to left. The GridLocation overloads forward to
 * these two, and GetBytes and GetBytesMirroredX allocate the width times height output array.
 */
using UnityEngine;
using System;

namespace GarvaRio
{
    public static class AtlasByteReader
    { 
        /// <summary>
        /// The output must hold at least projectWidth * projectHeight bytes. With 64 atlas bytes at
        /// width 8 (height 8), y 1 and projectHeight 2, the start row is 8 - 1 - 2 = 5, so rows 5
        /// and 6 are copied.
        /// </summary>
        public static void GetBytesNonAlloc(int xCoordinate, int yCoordinate, int atlasWidth, int projectWidth, int projectHeight, byte[] atlasBytes, byte[] projectBytes) {
            // Turns the top-based row into a bottom-based one; the atlas height is its byte count
            // over its width.
            yCoordinate = atlasBytes.Length / atlasWidth - yCoordinate - projectHeight;

            

            // Despite its name, this is the flat write index into projectBytes. It grows by one
            // per cell in row order.
            int yColumnOfData = 0;            
            for (int currentYIndex = yCoordinate; 
                    currentYIndex < yCoordinate + projectHeight; 
                    currentYIndex++)
            {
                
                for (int xIndex = xCoordinate; xIndex < xCoordinate + projectWidth; xIndex++)
                {
                    // An out-of-range index is logged and that output byte is left as it was.
                    // Copying then continues with the next cell.
                    try
                    {
                        projectBytes[yColumnOfData] = atlasBytes[currentYIndex * atlasWidth + xIndex];
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogError("Index out of range: " + yColumnOfData + " Or " + (currentYIndex * atlasWidth + xIndex ) );
                        UnityEngine.Debug.LogError( "Atlas Width: " + atlasWidth );
                        UnityEngine.Debug.LogError( "Full error: " + ex.Message );
                    }
                    // The index advances even after a failed read, so later cells stay aligned
                    // with their positions.
                    yColumnOfData++;
                }
            }
        }

        /// <summary>
        /// Same row conversion and bounds handling as GetBytesNonAlloc, but each output row holds
        /// the atlas row reversed. This gives a horizontal flip.
        /// </summary>
        public static void GetBytesNonAllocMirroredX(int xCoordinate, int yCoordinate, int atlasWidth, int projectWidth, int projectHeight, byte[] atlasBytes, byte[] projectBytes) {
            yCoordinate = atlasBytes.Length / atlasWidth - yCoordinate - projectHeight;

            

            int yColumnOfData = 0;            
            for (int currentYIndex = yCoordinate; 
                    currentYIndex < yCoordinate + projectHeight; 
                    currentYIndex++)
            {
                
                // Starts at the rightmost column of the block and steps left, so the first byte
                // written per row is the last atlas byte.
                for (int xIndex = xCoordinate + projectWidth - 1; xIndex >= xCoordinate; xIndex--)
                {
                    try
                    {
                        projectBytes[yColumnOfData] = atlasBytes[currentYIndex * atlasWidth + xIndex];
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogError("Index out of range: " + yColumnOfData + " Or " + (currentYIndex * atlasWidth + xIndex ) );
                        UnityEngine.Debug.LogError( "Atlas Width: " + atlasWidth );
                        UnityEngine.Debug.LogError( "Full error: " + ex.Message );
                    }
                    yColumnOfData++;
                }
            }
        }

        /// <summary>
        /// Passes the GridLocation's c as the column and r as the top-based row.
        /// </summary>
        public static void GetBytesNonAlloc(GridLocation locInAtlas, int atlasWidth, int projectWidth, int projectHeight, byte[] atlasBytes, byte[] projectBytes) {
            GetBytesNonAlloc(locInAtlas.c, locInAtlas.r, atlasWidth, projectWidth, projectHeight, atlasBytes, projectBytes);
        }

        public static byte[] GetBytes(GridLocation locInAtlas, int atlasWidth, int projectWidth, int projectHeight, byte[] atlasBytes) {
            byte[] bytes = new byte[projectWidth * projectHeight];
            GetBytesNonAlloc(locInAtlas.c, locInAtlas.r, atlasWidth, projectWidth, projectHeight, atlasBytes, bytes);
            return bytes; 
        }

        public static byte[] GetBytesMirroredX(GridLocation locInAtlas, int atlasWidth, int projectWidth, int projectHeight, byte[] atlasBytes) {
            byte[] bytes = new byte[projectWidth * projectHeight];
            GetBytesNonAllocMirroredX(locInAtlas.c, locInAtlas.r, atlasWidth, projectWidth, projectHeight, atlasBytes, bytes);
            return bytes; 
        }
    }
}
