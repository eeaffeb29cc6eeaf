using System.Collections.Generic;
using DalsaDex.Shared.Messages.Image;

namespace DalsaDex.Shared.Models.Image
{
    /// <summary>
    /// Кол-во элементов равно примерно(не всегда, не всегда каждый зонд может выполнит запрос) кол-ву зондов
    /// </summary>
	public class GetStoredImagesResult
    {
        /// <summary>
        /// Error text; the images array may still hold partial results.
        /// </summary>
        public string Errors { get; set; }

        /// <summary>
        /// сначала идут все Channel в Zone->Site->Channel
        /// </summary>
        public IList<ImageData>[] Images { get; set; }


        public GetStoredImagesResult()
        {
        }

        /// <summary>
        /// Создать, у котрого кол-во элементов - это кол-во картинок
        /// </summary>
        public GetStoredImagesResult(int numberOfImages)
        {
            // Slots are all null until filled; a null slot means no result arrived for that index.
            Images = new IList<ImageData>[numberOfImages];
            // New arrays already hold nulls, so this loop only makes that explicit.
            for (int i = 0; i < numberOfImages; i++)
            {
                Images[i] = null;
            }
        }
    }
}
