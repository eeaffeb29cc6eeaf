//************************************************
// Abstract: Defines the bounds of a given paper
//           size and dimension
//************************************************

using System;
using System.Printing;
using System.Windows;

namespace GALRARIX.Printing
{
    /// <summary>
    /// Defines the bounds of a given paper size and dimension.
    /// </summary>
    public class PrintDimensions
    {
            public System.Windows.Vector PageOrigin; 
            public System.Windows.Size PageSize;
            public System.Windows.Size ImageAreaExtent;
            public System.Printing.PageOrientation PrintPageOrientation;

        /// <summary>
        /// Returns a PrintDimensions object.
        /// </summary>
        /// <param name="printTicket"></param>
        /// <param name="printQueue"></param>
        /// <returns></returns>
            public static PrintDimensions GetPrintDimensions(
                System.Printing.PrintTicket printTicket, 
                System.Printing.PrintQueue printQueue
                )
            {
                // Create the PrintDimensions object to be returned.
                PrintDimensions printDimensions = new PrintDimensions();

                // This will hold a reference to the PrintCapabilities, which will be
                // used to return the PrintDimensions.
                System.Printing.PrintCapabilities capabilites = null;
                // With no ticket the queue's default capabilities are used, and the page size
                // stays empty until the imageable-area step below.
                if (printTicket != null)
                {
                    // Get PrintCapabilities for the PrintTicket.
                    capabilites = printQueue.GetPrintCapabilities(printTicket);
                }
                else
                {
                    capabilites = printQueue.GetPrintCapabilities();

                }
                System.Printing.PageImageableArea pageArea = capabilites.PageImageableArea;

                printDimensions.PageOrigin =
                    new Vector(pageArea.OriginWidth, pageArea.OriginHeight);
                printDimensions.ImageAreaExtent =
                    new Size(pageArea.ExtentWidth, pageArea.ExtentHeight);

                // Get the page size.
                    if(printTicket!=null)
                    {
                        PageMediaSize size = printTicket.PageMediaSize;
                        
                        if (size.Height.HasValue)
                        {
                            if (size.Width.HasValue)
                            {
                                // When the imageable area is empty the ticket's media size is
                                // used; otherwise the smaller of media and imageable extent per
                                // axis, for example 816 by 1056 media against 768 by 1008 extent
                                // gives 768 by 1008.
                                if (printDimensions.ImageAreaExtent.IsEmpty)
                                {
                                    printDimensions.PageSize =
                                        new Size(
                                            size.Width.Value,
                                            size.Height.Value
                                            );
                                }
                                else
                                {
                                    // The *actual* size of the page is either the user's specified
                                    // size or the imageable area, whichever is smaller.
                                    printDimensions.PageSize =
                                        new Size(
                                            Math.Min(pageArea.ExtentWidth, size.Width.Value),
                                            Math.Min(pageArea.ExtentHeight, size.Height.Value)
                                            );
                                }
                            }
                        }
                    }
                

                // This always overwrites the size chosen above with the imageable extent, since
                // capabilities are never null here, so the ticket-based size has no lasting
                // effect.
                if (capabilites != null)
                {
                    printDimensions.PageSize = new Size(pageArea.ExtentWidth, pageArea.ExtentHeight);
                }
                printDimensions.PageOrigin = new Vector(pageArea.OriginWidth, pageArea.OriginHeight);

                // Without a ticket orientation the field keeps its enum default, so the landscape
                // swap below does not run.
                if (printTicket != null && printTicket.PageOrientation.HasValue)
                {
                    printDimensions.PrintPageOrientation = (PageOrientation) (printTicket.PageOrientation);
                }

                // BUG in printing with landscape paper
        // Bug in PrintDialog: if the user selects a landscape printer, the printable page size returned will be for a portrait orientation ticket.
        // This library will see that the orientation on the ticket is landscape, but will get an page size for a portrait orientation. These need to be flipped around. 
                if ((printDimensions.PrintPageOrientation == PageOrientation.Landscape)&&(printDimensions.PageSize.Width < printDimensions.PageSize.Height))
                {
                    // Width and height are swapped together with the origin so both describe the
                    // same landscape page; for example 768 by 1008 with origin (24, 24) becomes
                    // 1008 by 768.
                    printDimensions.PageSize = new Size(
                    printDimensions.PageSize.Height, printDimensions.PageSize.Width);

                    printDimensions.PageOrigin = new Vector(
                        printDimensions.PageOrigin.Y,
                        printDimensions.PageOrigin.X);
                }

                return printDimensions;
            }
    } 

    /// <summary>
    /// Printing Enumerations
    /// </summary>
    internal class PrintEnums
    {
    }
}
