/*
 * Store card view models raise OnButtonClick with a DinoInstance and track selection. The dino
 * variant adds a price entity, a string instance id and disposal.
 */
using System;
using FullMetalMonsters.Meta.Shared;

namespace FullMetalMonsters.Meta.View
{
    public interface IStoreCardViewModel
    {
        event Action<DinoInstance> OnButtonClick;
        bool IsSelect { get; set; }

        void OnCardClick();
    }

    public interface IStoreDinoCardViewModel : IStoreCardViewModel, IDisposable
    {
        Store.IStoreDinoEntity DinoPrice { get; }
        string InstanceId { get; }
    }
}
