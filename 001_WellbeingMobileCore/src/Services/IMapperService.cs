/*
 * Exposes an AutoMapper IMapper for converting between object types.
 */
namespace WellbeingMobile.Core.Services
{
    public interface IMapperService
    {
        AutoMapper.IMapper Mapper { get; }
    }
}
