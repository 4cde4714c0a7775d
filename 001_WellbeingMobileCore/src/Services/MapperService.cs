/*
 * Builds one AutoMapper configuration when constructed and exposes the resulting IMapper, which
 * converts cloud token responses and cloud country records into app models.
 */
using AutoMapper;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Cloud.Authorization;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services
{
    public class MapperService : IMapperService
    {
        public MapperService()
        {
            var config = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<TokenResponse, ExpiringToken>();
                // Country.Code is filled from CountryCodeShort; the other members map by matching
                // names.
                cfg.CreateMap<CloudCountry, Country>()
                    .ForMember(dest => dest.Code, opts => opts.MapFrom(src => src.CountryCodeShort));
            });
            Mapper = config.CreateMapper();
        }

        public IMapper Mapper { get; private set; }
    }
}
